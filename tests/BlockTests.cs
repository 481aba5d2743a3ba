/*
 * Checks block release and four in-place reshuffles on a complex and a real block.
 */
using Xunit;

namespace Agilent.SA.AppsDsp.Tests
{
    public class BlockTests
    {
        [Fact]
        public unsafe void DestroyReleasesTheBlockAndAcceptsAnEmptyOne()
        {
            var block = Block.Make(false, 1, 2, 3);
            Assert.Equal(0, Api.dsp_destroy(ref block));
            Assert.True(block.Data == null);
            Assert.Equal(0, block.Alloc);
            Assert.Equal(0, block.Points);
            // A second destroy on the now-empty block still succeeds.
            Assert.Equal(0, Api.dsp_destroy(ref block));
        }

        [Fact]
        public void ConjugateReverseSwapHalvesAndScale()
        {
            var complex = Block.Make(true, 1, 2, 3, 4, 5, 6);
            var real = Block.Make(false, 1, 2, 3);
            Assert.Equal(0, Api.dspi_conj(ref complex));
            Assert.Equal(0, Api.dspi_conj(ref real));
            Assert.Equal(0, Api.dspi_rev(ref complex));
            Assert.Equal(0, Api.dspi_rev(ref real));
            // After conj and rev the complex block is 5-6i, 3-4i, 1-2i. Swapping halves at this
            // odd length moves the last point to the front, giving 1-2i, 5-6i, 3-4i before scaling
            // by 2.
            Assert.Equal(0, Api.dspi_swap_halves(ref complex));
            Assert.Equal(0, Api.dspi_swap_halves(ref real));
            Assert.Equal(0, Api.dspi_scale(ref complex, 2));
            Assert.Equal(0, Api.dspi_scale(ref real, 2));
            Block.Near(new double[] { 2, -4, 10, -12, 6, -8 }, Block.Take(ref complex));
            // dspi_conj leaves the real block unchanged, so it goes 3, 2, 1, then 1, 3, 2, then 2,
            // 6, 4.
            Block.Near(new double[] { 2, 6, 4 }, Block.Take(ref real));
        }
    }
}
