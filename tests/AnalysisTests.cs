/*
 * Checks windowing, window bandwidth, statistics, Bessel functions, phase unwrapping and FIR
 * filtering against hand-worked numbers to nine decimals. Each test builds a small block, calls
 * one binding and compares the released values. The private delegates let bindings with one
 * signature run from a single table of cases.
 */
using System;
using Xunit;

namespace Agilent.SA.AppsDsp.Tests
{
    public class AnalysisTests
    {
        private delegate int Unary(ref Types.DspInput block);

        private delegate int Statistic(ref Types.DspInput data, ref Types.DspInput result);

        [Fact]
        public void Window2HannCorrectionsSwapShortLengthAndRange()
        {
            var narrow = Block.Make(false, 1, 1, 1, 1);
            var wideSwap = Block.Make(false, 1, 1, 1, 1);
            var shortComplex = Block.Make(true, 1, 1, 1, 1, 1, 1);
            Assert.Equal(0, Api.dspi_window2(ref narrow, Types.DSP_WINDOW_HANN, Types.DSP_WINDOW_CORR_NARROW, 0));
            Assert.Equal(0, Api.dspi_window2(ref wideSwap, Types.DSP_WINDOW_P110, Types.DSP_WINDOW_CORR_WIDE | Types.DSP_WINDOW_SWAP, 0));
            Assert.Equal(0, Api.dspi_window2(ref shortComplex, Types.DSP_WINDOW_HANN, Types.DSP_WINDOW_CORR_FIXED, 2));
            // A window type past DSP_MAX_WINDOW_TYPE is refused with -1, and the next check shows
            // narrow keeps its windowed values.
            Assert.Equal(-1, Api.dspi_window2(ref narrow, Types.DSP_MAX_WINDOW_TYPE + 1, 0, 0));
            // Four ones become the periodic Hann 0, 0.5, 1, 0.5, doubled by the narrow correction.
            Block.Near(new double[] { 0, 1, 2, 1 }, Block.Take(ref narrow));
            // r is the rms of 0, 0.5, 1, 0.5, that is sqrt(1.5 / 4). The expected values divide by
            // it and have the peak swapped to index 0.
            double r = Math.Sqrt(0.375);
            Block.Near(new double[] { 1 / r, 0.5 / r, 0, 0.5 / r }, Block.Take(ref wideSwap));
            // With length 2 the expected output keeps only complex point 1, zeroes points 0 and 2,
            // and applies no gain.
            Block.Near(new double[] { 0, 0, 1, 1, 0, 0 }, Block.Take(ref shortComplex));
        }

        [Fact]
        public void EnbwOfUniformAndHann()
        {
            double enbw = 0;
            Assert.Equal(0, Api.dsp_window_enbw(ref enbw, Types.DSP_WINDOW_UNIFORM, 16));
            Assert.Equal(1, enbw, 9);
            Assert.Equal(0, Api.dsp_window_enbw(ref enbw, Types.DSP_WINDOW_HANN, 16));
            Assert.Equal(1.5, enbw, 9);
        }

        [Fact]
        public void StatisticsIntoAResultBlock()
        {
            var data = Block.Make(false, 3, 1, 4, 1, 5, 9);
            var result = new Types.DspInput();
            // For 3, 1, 4, 1, 5, 9 the sum is 23 and the sorted middle pair 3, 4 gives median 3.5.
            // The squares sum to 133, and the squared deviations sum to 133 - 23²/6 = 269/6, which
            // is divided by n - 1 = 5.
            var cases = new (Statistic Call, double Expected)[]
            {
                (Api.dsps_max, 9), (Api.dsps_min, 1), (Api.dsps_mean, 23.0 / 6), (Api.dsps_median, 3.5),
                (Api.dsps_rms, Math.Sqrt(133.0 / 6)), (Api.dsps_samp_var, 269.0 / 30), (Api.dsps_samp_stddev, Math.Sqrt(269.0 / 30)),
            };
            foreach (var (call, expected) in cases)
            {
                Assert.Equal(0, call(ref data, ref result));
                Block.Near(new[] { expected }, Block.Read(result));
            }
            Block.Near(new double[] { 3, 1, 4, 1, 5, 9 }, Block.Take(ref data));
            var one = Block.Make(false, 7);
            // A sample variance of one value is refused, since n - 1 is zero.
            Assert.Equal(-1, Api.dsps_samp_var(ref one, ref result));
            Block.Take(ref one);
            Block.Take(ref result);
        }

        [Fact]
        public void BesselFunctionsAtOneAndTwo()
        {
            var cases = new (Unary Call, double AtOne, double AtTwo)[]
            {
                (Api.dspi_besi0, 1.2660658778, 2.2795853023), (Api.dspi_besj0, 0.7651976866, 0.2238907791),
                (Api.dspi_besj1, 0.4400505857, 0.5767248078), (Api.dspi_besy0, 0.0882569642, 0.5103756726),
                (Api.dspi_besy1, -0.7812128213, -0.1070324315),
            };
            foreach (var (call, atOne, atTwo) in cases)
            {
                var block = Block.Make(false, 1, 2);
                Assert.Equal(0, call(ref block));
                Block.Near(new[] { atOne, atTwo }, Block.Take(ref block));
            }
        }

        [Fact]
        public void PhaseThenUnwrapOfAWrappingRamp()
        {
            // Unit complex points at angles 0, 2, 4 and 6 radians. dspi_phase turns them into a
            // real block of angles in which 4 and 6 come back reduced by 2π, and dspi_unwrap
            // restores them.
            var block = Block.Make(true, 1, 0, Math.Cos(2), Math.Sin(2), Math.Cos(4), Math.Sin(4), Math.Cos(6), Math.Sin(6));
            Assert.Equal(0, Api.dspi_phase(ref block));
            Assert.Equal(0, Api.dspi_unwrap(ref block));
            Block.Near(new double[] { 0, 2, 4, 6 }, Block.Take(ref block));
        }

        [Fact]
        public void UnwrapWndFollowsASteepRampWherePlainUnwrapFails()
        {
            var ramp = new double[] { 0, 2.5, 5, 8.3, 10.8 };
            // IEEERemainder wraps each value into [-π, π]. The step from 5 to 8.3 is 3.3, more
            // than π, so plain unwrap leaves the last two values 2π low, while the windowed call
            // recovers the ramp.
            var wrapped = Array.ConvertAll(ramp, p => Math.IEEERemainder(p, 2 * Math.PI));
            var plain = Block.Make(false, wrapped);
            var windowed = Block.Make(false, wrapped);
            Assert.Equal(0, Api.dspi_unwrap(ref plain));
            Assert.Equal(0, Api.dspi_unwrap_wnd(ref windowed, 2));
            Block.Near(new[] { 0, 2.5, 5, 8.3 - 2 * Math.PI, 10.8 - 2 * Math.PI }, Block.Take(ref plain));
            Block.Near(ramp, Block.Take(ref windowed));
        }

        [Fact]
        public void FirInTwoCallsMatchesOneCall()
        {
            // temp carries input history between calls; a fresh zeroed array starts with none.
            double[] Fir(double[] temp, params double[] x)
            {
                var input = Block.Make(false, x);
                var taps = Block.Make(false, 1, 2, 3);
                var result = new Types.DspInput();
                Assert.Equal(0, Api.dspd_fir(ref input, ref result, ref taps, temp));
                Block.Take(ref input);
                Block.Take(ref taps);
                return Block.Take(ref result);
            }
            var state = new double[2];
            // With taps 1, 2, 3 each output is x[n] + 2x[n-1] + 3x[n-2], e.g. 3 + 2·2 + 3·1 = 10.
            Block.Near(new double[] { 1, 4, 10, 16, 22 }, Fir(new double[2], 1, 2, 3, 4, 5));
            Block.Near(new double[] { 1, 4 }, Fir(state, 1, 2));
            Block.Near(new double[] { 10, 16, 22 }, Fir(state, 3, 4, 5));
        }
    }
}
