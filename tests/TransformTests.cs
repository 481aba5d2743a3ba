/*
 * Checks the transform bindings on small blocks transformed in place. Each spectrum is compared
 * with hand-worked bins. Where an inverse exists, the test also checks that it restores the
 * samples and Delta.
 */
using Xunit;

namespace Agilent.SA.AppsDsp.Tests
{
    public class TransformTests
    {
        [Fact]
        public void DftOfACosineAndBack()
        {
            var block = Block.Make(false, 1, 0, -1, 0);
            Assert.Equal(0, Api.dspi_dft(ref block, Types.DSP_DFT_FORWARD));
            // The forward transform sets Delta to 1/(N·Delta) = 1/(4·1) = 0.25 and scales by 1/N,
            // so the cosine's 2 in bins 1 and 3 becomes 0.5.
            Assert.Equal(0.25, block.Delta);
            Block.Near(new double[] { 0, 0, 0.5, 0, 0, 0, 0.5, 0 }, Block.Read(block));
            Assert.Equal(0, Api.dspi_dft(ref block, Types.DSP_DFT_INVERSE));
            Assert.Equal(1, block.Delta);
            Block.Near(new double[] { 1, 0, 0, 0, -1, 0, 0, 0 }, Block.Read(block));
            // The plain flag leaves out the 1/N scaling.
            Assert.Equal(0, Api.dspi_dft(ref block, Types.DSP_DFT_PLAIN));
            Block.Near(new double[] { 0, 0, 2, 0, 0, 0, 2, 0 }, Block.Take(ref block));
        }

        /// <summary>
        /// With zoom, five ones put their zero-frequency bin at the middle index 2. With
        /// time-centered, an impulse at sample 2 of 4 gives a flat 0.25 with zero phase.
        /// </summary>
        [Theory]
        [InlineData(Types.DSP_DFT_ZOOM, new double[] { 1, 0, 1, 0, 1, 0, 1, 0, 1, 0 }, new double[] { 0, 0, 0, 0, 1, 0, 0, 0, 0, 0 })]
        [InlineData(Types.DSP_DFT_TIME_CENTERED, new double[] { 0, 0, 0, 0, 1, 0, 0, 0 }, new double[] { 0.25, 0, 0.25, 0, 0.25, 0, 0.25, 0 })]
        public void DftFlagsAndBack(int flags, double[] signal, double[] spectrum)
        {
            var block = Block.Make(true, signal);
            Assert.Equal(0, Api.dspi_dft(ref block, flags));
            Block.Near(spectrum, Block.Read(block));
            Assert.Equal(0, Api.dspi_dft(ref block, flags | Types.DSP_DFT_INVERSE));
            Block.Near(signal, Block.Take(ref block));
        }

        [Fact]
        public void FftRefusesALengthThatIsNotAPowerOfTwo()
        {
            var block = Block.Make(false, 1, 2, 3);
            // Length 3 is not a power of two, so the call returns -1 and leaves the block real and
            // unchanged.
            Assert.Equal(-1, Api.dspi_fft(ref block, Types.DSP_DFT_FORWARD));
            Assert.Equal(0, block.Complex);
            Block.Near(new double[] { 1, 2, 3 }, Block.Take(ref block));
        }

        [Fact]
        public void RdftAndIrdftOfAnOddLength()
        {
            var block = Block.Make(false, 1, 2, 3, 4, 5);
            Assert.Equal(0, Api.dspi_rdft(ref block));
            // Five samples give 5/2 + 1 = 3 bins, the first being the mean 15/5 = 3 with zero
            // imaginary part.
            Assert.Equal(3, block.Points);
            Assert.Equal(new double[] { 3, 0 }, Block.Read(block)[..2]);
            Assert.Equal(0, Api.dspi_irdft(ref block, 1));
            Assert.Equal(1, block.Delta);
            Block.Near(new double[] { 1, 2, 3, 4, 5 }, Block.Take(ref block));
        }

        [Fact]
        public void RfftAndIrfft()
        {
            var block = Block.Make(false, 1, 2, 3, 4);
            Assert.Equal(0, Api.dspi_rfft(ref block));
            // Samples 1 to 4 give bins 10, -2+2i and -2, each scaled by 1/4.
            Block.Near(new double[] { 2.5, 0, -0.5, 0.5, -0.5, 0 }, Block.Read(block));
            Assert.Equal(0, Api.dspi_irfft(ref block));
            Block.Near(new double[] { 1, 2, 3, 4 }, Block.Take(ref block));
        }

        [Fact]
        public void OreconBuildsTheConjugateSymmetricSpectrum()
        {
            var block = Block.Make(true, 1, 0, 2, 3, 4, 5);
            Assert.Equal(0, Api.dspi_orecon(ref block, true));
            // The two upper points return as conjugates in reverse order, making five points.
            Block.Near(new double[] { 1, 0, 2, 3, 4, 5, 4, -5, 2, -3 }, Block.Take(ref block));
        }

        /// <summary>
        /// Padding 3 samples to 6: narrow scales by 6/3 = 2, wide by sqrt(2), fixed not at all.
        /// Ends puts one zero before and two after, and mid splits the first two samples from the
        /// last.
        /// </summary>
        [Theory]
        [InlineData(Types.DSP_ZPAD_CORR_NARROW | Types.DSP_ZPAD_ZERO_RIGHT, new double[] { 2, 4, 6, 0, 0, 0 })]
        [InlineData(Types.DSP_ZPAD_CORR_WIDE | Types.DSP_ZPAD_ZERO_LEFT, new double[] { 0, 0, 0, 1.4142135623730951, 2.8284271247461903, 4.242640687119285 })]
        [InlineData(Types.DSP_ZPAD_CORR_FIXED | Types.DSP_ZPAD_ZERO_ENDS, new double[] { 0, 1, 2, 3, 0, 0 })]
        [InlineData(Types.DSP_ZPAD_CORR_FIXED | Types.DSP_ZPAD_ZERO_MID, new double[] { 1, 2, 0, 0, 0, 3 })]
        public void Zpad2PositionsAndCorrections(int flags, double[] expected)
        {
            var block = Block.Make(false, 1, 2, 3);
            Assert.Equal(0, Api.dspi_zpad2(ref block, 6, flags));
            Block.Near(expected, Block.Take(ref block));
        }
    }
}
