/*
 * Holds the integer codes and the struct layout that the dsp.dll declarations in Api exchange with
 * native code. Window codes run from 0 to 24, and several alias names share one value. The
 * correction, swap, DFT and zero-padding values are bit flags that are OR'd together and separated
 * again with their masks. DspInput mirrors a native struct field for field, so its order and field
 * widths cannot change without affecting every call that passes it.
 */
using System.Runtime.InteropServices;

namespace Agilent.SA.AppsDsp
{
    /// <summary>
    /// Serves only as a container. Its members are const, so their values are copied into calling
    /// assemblies at compile time, and changing one requires those callers to be rebuilt.
    /// </summary>
    public class Types
    {
        #region window flags
        /// <summary>
        /// The aliases below share the numeric value of the name they point to. NONE, RECTANGULAR
        /// and P000 are therefore all 0 and cannot be told apart once passed.
        /// </summary>
        public  const int DSP_WINDOW_UNIFORM            = 0;
        public  const int DSP_WINDOW_RECTANGULAR        = DSP_WINDOW_UNIFORM;
        public  const int DSP_WINDOW_NONE               = DSP_WINDOW_UNIFORM;
        public  const int DSP_WINDOW_P000               = DSP_WINDOW_UNIFORM;

        public  const int DSP_WINDOW_BARTLETT           = 1;
        public  const int DSP_WINDOW_TRIANGULAR         = DSP_WINDOW_BARTLETT;

        public  const int DSP_WINDOW_HANN               = 2;
        public  const int DSP_WINDOW_P110               = DSP_WINDOW_HANN;

        public  const int DSP_WINDOW_HAMMING            = 3;
        public  const int DSP_WINDOW_P100               = DSP_WINDOW_HAMMING;

        public  const int DSP_WINDOW_BLACKMAN           = 4;

        public  const int DSP_WINDOW_BLACKMAN_HARRIS3   = 5;
        public  const int DSP_WINDOW_P200               = DSP_WINDOW_BLACKMAN_HARRIS3;

        public  const int DSP_WINDOW_BLACKMAN_HARRIS4   = 6;
        public  const int DSP_WINDOW_P310               = DSP_WINDOW_BLACKMAN_HARRIS4;
        /// <summary>
        /// Three names map to 6 here.
        /// </summary>
        public  const int DSP_WINDOW_LOWLEAK            = DSP_WINDOW_BLACKMAN_HARRIS4;

        public  const int DSP_WINDOW_GAUSSTOP           = 7;
        public  const int DSP_WINDOW_P400               = DSP_WINDOW_GAUSSTOP;

        public  const int DSP_WINDOW_FLAT4              = 8;
        public  const int DSP_WINDOW_P301               = DSP_WINDOW_FLAT4;

        public  const int DSP_WINDOW_FLAT5              = 9;
        /// <summary>
        /// FLATTOP aliases FLAT5 (9), not FLAT4 (8).
        /// </summary>
        public  const int DSP_WINDOW_FLATTOP            = DSP_WINDOW_FLAT5;
        public  const int DSP_WINDOW_P401               = DSP_WINDOW_FLAT5;

        public  const int DSP_WINDOW_FLAT6              = 10;
        public  const int DSP_WINDOW_P511               = DSP_WINDOW_FLAT6;

        public  const int DSP_WINDOW_FLAT7              = 11;
        public  const int DSP_WINDOW_P611               = DSP_WINDOW_FLAT7;

        /// <summary>
        /// P501 and P601 get codes of their own rather than aliasing a named window.
        /// </summary>
        public  const int DSP_WINDOW_P501               = 12;

        public  const int DSP_WINDOW_P601               = 13;

        public  const int DSP_WINDOW_KAISER70           = 14;

        public  const int DSP_WINDOW_KAISER80           = 15;

        public  const int DSP_WINDOW_KAISER90           = 16;

        public  const int DSP_WINDOW_KAISER100          = 17;

        public  const int DSP_WINDOW_KAISER110          = 18;

        public  const int DSP_WINDOW_KAISER120          = 19;

        public  const int DSP_WINDOW_GAUSS60            = 20;

        public  const int DSP_WINDOW_GAUSS70            = 21;

        public  const int DSP_WINDOW_GAUSS80            = 22;

        public  const int DSP_WINDOW_RIEMANN            = 23;
        public  const int DSP_WINDOW_SINC_LOBE          = DSP_WINDOW_RIEMANN;

        public  const int DSP_WINDOW_TUKEY25            = 24;

        /// <summary>
        /// Tracks the highest code, 24. A new window type needs this raised so that a
        /// 0..DSP_MAX_WINDOW_TYPE range check admits it.
        /// </summary>
        public  const int DSP_MAX_WINDOW_TYPE           = DSP_WINDOW_TUKEY25;
        #endregion

        #region window correction
        /// <summary>
        /// NARROW, WIDE and FIXED are the values 0 to 2 of a two-bit field read through
        /// DSP_WINDOW_CORR_MASK, so only one of them applies at a time. FIR and ARB are separate
        /// bits above that field.
        /// </summary>
        public  const int DSP_WINDOW_CORR_NARROW        = 0x00;     /* default correction type */
        public  const int DSP_WINDOW_CORR_WIDE          = 0x01;     /* EMC passband correction */
        public  const int DSP_WINDOW_CORR_FIXED         = 0x02;     /* window length constant corr. */
        public  const int DSP_WINDOW_CORR_MASK          = 0x03;     /* correction mask */
        public  const int DSP_WINDOW_CORR_FIR           = 0x04;     /* FIR correction */
        public  const int DSP_WINDOW_CORR_ARB           = 0x08;     /* Arb Dft uses this */
        /// <summary>
        /// Covers the four low bits: the two-bit correction field plus FIR and ARB. For example,
        /// (0x04 | 0x01 | 0x10) &amp; 0x0f = 0x05, which drops the swap bit.
        /// </summary>
        public  const int DSP_WINDOW_CORR_BIGMASK       = 0x0f;
        #endregion

        /* window swap */
        public  const int DSP_WINDOW_SWAP               = 0x10;     /* enable half swapping */
        /// <summary>
        /// SWAP and NOSWAP sit above BIGMASK, so they can be OR'd onto a correction value without
        /// disturbing it.
        /// </summary>
        public  const int DSP_WINDOW_NOSWAP             = 0x20;     /* disable half swapping */

        #region direction flags for dspi_dft
        /// <summary>
        /// FORWARD is 0, so it means the absence of DSP_DFT_INVERSE rather than a bit of its own,
        /// and dir &amp; DSP_DFT_FORWARD is always 0.
        /// </summary>
        public  const int DSP_DFT_FORWARD       = 0x00;
        public  const int DSP_DFT_INVERSE       = 0x01;
        public  const int DSP_DFT_ZOOM          = 0x02;
        public  const int DSP_DFT_XFER          = 0x04;
        public  const int DSP_DFT_WND_APPLIED   = 0x08;
        public  const int DSP_DFT_TIME_CENTERED = 0x10;
        public  const int DSP_DFT_TIME_COMPLEX  = 0x20;
        public  const int DSP_DFT_TIME_LEN_ODD  = 0x40;

        /// <summary>
        /// PLAIN takes the top bit of the low byte, so all these flags OR'd together give 0xff.
        /// </summary>
        public  const int DSP_DFT_PLAIN         = 0x80;
        #endregion

        #region corr/padding for dspi_zpad2
        /// <summary>
        /// Correction values 0 to 2 fill bits 0 and 1 and are read through DSP_ZPAD_CORR_MASK (3).
        /// </summary>
        public  const int DSP_ZPAD_CORR_NARROW = 0; /* narrow noise corr */
        public  const int DSP_ZPAD_CORR_WIDE   = 1; /* wide noise corr */
        public  const int DSP_ZPAD_CORR_FIXED  = 2; /* fix data addd prt of corr */
        public  const int DSP_ZPAD_CORR_MASK   = 3; 

        /// <summary>
        /// Placement codes sit in bits 8 and 9 so they never overlap the correction field.
        /// ZERO_RIGHT is 0, and ZERO_MID (768) equals ZERO_ENDS | ZERO_LEFT. Placement must
        /// therefore be tested by comparing flags &amp; DSP_ZPAD_ZERO_MASK for equality, not by
        /// testing single bits.
        /// </summary>
        public  const int DSP_ZPAD_ZERO_RIGHT        = 0;
        public  const int DSP_ZPAD_ZERO_ENDS         = 256;
        public  const int DSP_ZPAD_ZERO_LEFT         = 512;
        public  const int DSP_ZPAD_ZERO_MID          = 768;

        /// <summary>
        /// Equals 1792 (0x700), spanning bits 8 to 10. With flags 513, 513 &amp; 1792 = 512 selects
        /// ZERO_LEFT, and 513 &amp; 3 = 1 selects CORR_WIDE.
        /// </summary>
        public  const int DSP_ZPAD_ZERO_MASK = 256 + 512 + 1024;
        #endregion

        // ****** Structures
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct DspInput
        {
            /// <summary>
            /// Sequential layout keeps these fields in declared order. In a 64-bit process Delta
            /// sits at offset 0, Data at 8, and Alloc, Points and Complex at 16, 20 and 24; 4 bytes
            /// of padding then put Extra at 32, for 40 bytes in total.
            /// </summary>
            public double Delta;
            /// <summary>
            /// A raw pointer, so the struct keeps no managed array alive or pinned. Whatever it
            /// points at must stay valid and fixed for as long as native code may use it, and
            /// reading or setting it needs an unsafe context.
            /// </summary>
            public unsafe double* Data;
            /// <summary>
            /// Alloc, Points and Complex are each fixed as 4-byte integers, so their widths do not
            /// depend on the platform.
            /// </summary>
            [MarshalAs(UnmanagedType.I4)]
            public int Alloc;
            [MarshalAs(UnmanagedType.I4)]
            public int Points;
            [MarshalAs(UnmanagedType.I4)]
            public int Complex;
            /// <summary>
            /// An untyped pointer that the managed code never reads. In a default DspInput it is
            /// null.
            /// </summary>
            public unsafe void* Extra;
        }

    }
}
