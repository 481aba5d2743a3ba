/*
 * Declares static entry points into the native dsp.dll so managed code can call its routines
 * directly. Most routines take a Types.DspInput by reference. The native side therefore receives
 * the address of the caller's struct and can read or rewrite its fields in place, including the
 * Data pointer. Each routine hands back a 4-byte integer that is passed through unchanged, and
 * nothing here turns it into an exception. The dspi_ routines work on one struct, while the dsps_
 * routines take separate data and result structs.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace Agilent.SA.AppsDsp
{
    /// <summary>
    /// Every member is static extern, so no managed state is held between calls. The runtime
    /// locates dsp.dll through the usual DLL search the first time one of these methods is called.
    /// </summary>
    public class Api
    {
        #region dsp functions located in dsp.dll

        /// <summary>
        /// SuppressUnmanagedCodeSecurity skips the runtime's stack walk for unmanaged-code
        /// permission on each call, which lowers per-call cost where code access security is
        /// enforced. The same three attributes repeat on every declaration below.
        /// </summary>
        [DllImport("dsp.dll")]
        [return:MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int dsp_destroy(ref Types.DspInput input);

        /// <summary>
        /// The double[] temp is blittable, so the marshaller pins it and passes the address of its
        /// first element only for the duration of the call. No length travels with it, so the array
        /// must already be as large as the native routine uses.
        /// </summary>
        [DllImport("dsp.dll")]
        [return:MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int dspd_fir(ref Types.DspInput input1, ref Types.DspInput result, ref Types.DspInput input2, double[] temp);

        [DllImport("dsp.dll")]
        [return:MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int dspi_besi0(ref Types.DspInput input);

        [DllImport("dsp.dll")]
        [return:MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int dspi_besj0(ref Types.DspInput input);

        [DllImport("dsp.dll")]
        [return:MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int dspi_besj1(ref Types.DspInput input);

        [DllImport("dsp.dll")]
        [return:MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int dspi_besy0(ref Types.DspInput input);

        [DllImport("dsp.dll")]
        [return:MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int dspi_besy1(ref Types.DspInput input);

        [DllImport("dsp.dll")]
        [return:MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int dspi_conj(ref Types.DspInput input);

        /// <summary>
        /// dir is a plain int, so flags from Types can be combined into one argument, e.g.
        /// DSP_DFT_INVERSE | DSP_DFT_WND_APPLIED = 0x01 | 0x08 = 9.
        /// </summary>
        [DllImport("dsp.dll")]
        [return:MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int dspi_dft(ref Types.DspInput input, int dir);

        [DllImport("dsp.dll")]
        [return:MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int dspi_fft(ref Types.DspInput input, int dir);

        /// <summary>
        /// Here odd is an int, whereas dspi_orecon takes a bool for its parameter of the same name.
        /// </summary>
        [DllImport("dsp.dll")]
        [return:MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int dspi_irdft(ref Types.DspInput input, int odd);

        [DllImport("dsp.dll")]
        [return:MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int dspi_irfft(ref Types.DspInput input);

        /// <summary>
        /// A bool with no MarshalAs is passed as a 4-byte value, true as 1 and false as 0, so the
        /// native parameter must be 4 bytes wide.
        /// </summary>
        [DllImport("dsp.dll")]
        [return:MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int dspi_orecon(ref Types.DspInput input, bool odd);

        [DllImport("dsp.dll")]
        [return:MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int dspi_rdft(ref Types.DspInput input);

        [DllImport("dsp.dll")]
        [return:MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int dspi_rev(ref Types.DspInput input);

        [DllImport("dsp.dll")]
        [return:MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int dspi_rfft(ref Types.DspInput input);

        [DllImport("dsp.dll")]
        [return:MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int dspi_scale(ref Types.DspInput input, double scale);

        [DllImport("dsp.dll")]
        [return:MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int dspi_swap_halves(ref Types.DspInput input);

        /// <summary>
        /// window is meant to be one of the DSP_WINDOW_ codes in Types, which run from 0 to
        /// DSP_MAX_WINDOW_TYPE (24). Nothing on the managed side checks that range before the call,
        /// and winLength is a double rather than a point count.
        /// </summary>
        [DllImport("dsp.dll")]
        [return:MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int dspi_window2(ref Types.DspInput input, int window, int scaleType, double winLength);

        /// <summary>
        /// flags packs a DSP_ZPAD_ correction value with a zero-placement value, e.g.
        /// DSP_ZPAD_ZERO_LEFT | DSP_ZPAD_CORR_WIDE = 512 | 1 = 513.
        /// </summary>
        [DllImport("dsp.dll")]
        [return:MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int dspi_zpad2(ref Types.DspInput input, int length, int flags);

        /// <summary>
        /// result is a second struct passed by reference, so the caller prepares it before the call
        /// and reads its fields afterwards. Passing the same variable as both data and result would
        /// give the native code two aliases of one struct.
        /// </summary>
        [DllImport("dsp.dll")]
        [return:MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int dsps_max(ref Types.DspInput data, ref Types.DspInput result);

        [DllImport("dsp.dll")]
        [return:MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int dsps_mean(ref Types.DspInput data, ref Types.DspInput result);

        [DllImport("dsp.dll")]
        [return:MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int dsps_median(ref Types.DspInput data, ref Types.DspInput result);

        [DllImport("dsp.dll")]
        [return:MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int dsps_min(ref Types.DspInput data, ref Types.DspInput result);

        [DllImport("dsp.dll")]
        [return:MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int dsps_rms(ref Types.DspInput data, ref Types.DspInput result);

        [DllImport("dsp.dll")]
        [return:MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int dsps_samp_stddev(ref Types.DspInput data, ref Types.DspInput result);

        [DllImport("dsp.dll")]
        [return:MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int dsps_samp_var(ref Types.DspInput data, ref Types.DspInput result);

        [DllImport("dsp.dll")]
        [return:MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int dspi_phase(ref Types.DspInput data);

        [DllImport("dsp.dll")]
        [return:MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int dspi_unwrap(ref Types.DspInput data);

        [DllImport("dsp.dll")]
        [return:MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int dspi_unwrap_wnd(ref Types.DspInput data, int wnd_len);

        /// <summary>
        /// The only routine without a DspInput. enbw is passed as the address of the caller's
        /// double, so the native side can write into that variable while the int return stays
        /// separate.
        /// </summary>
        [DllImport("dsp.dll")]
        [return:MarshalAs(UnmanagedType.I4)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int dsp_window_enbw(ref double enbw, int wnd, int length);
        #endregion
    }
}
