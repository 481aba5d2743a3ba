/*
 * The tests round-trip blocks through these helpers. Make copies values into a new block and a
 * binding changes it. Take copies out what the block's current layout describes and then releases
 * it, and Near compares the result.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace Agilent.SA.AppsDsp.Tests
{
    /// <summary>
    /// Makes and reads blocks the way a caller of the bindings does: data from Marshal.AllocHGlobal,
    /// released with Api.dsp_destroy.
    /// </summary>
    internal static class Block
    {
        public static unsafe Types.DspInput Make(bool complex, params double[] values)
        {
            var block = new Types.DspInput { Delta = 1, Alloc = values.Length, Complex = complex ? 1 : 0 };
            // A complex block counts pairs as points, so six values make three points.
            block.Points = complex ? values.Length / 2 : values.Length;
            // At least one double is allocated, so an empty array still gets a non-null pointer.
            block.Data = (double*)Marshal.AllocHGlobal(Math.Max(1, values.Length) * sizeof(double));
            Marshal.Copy(values, 0, (IntPtr)block.Data, values.Length);
            return block;
        }

        public static unsafe double[] Read(Types.DspInput block)
        {
            // The length follows Points and Complex as they stand, so a transform that changed
            // them is read in its new shape.
            var values = new double[block.Points * (block.Complex != 0 ? 2 : 1)];
            Marshal.Copy((IntPtr)block.Data, values, 0, values.Length);
            return values;
        }

        /// <summary>
        /// Returns the block's values and releases it.
        /// </summary>
        public static double[] Take(ref Types.DspInput block)
        {
            // Reading comes first because dsp_destroy clears Data.
            var values = Read(block);
            Assert.Equal(0, Api.dsp_destroy(ref block));
            return values;
        }

        public static void Near(double[] expected, double[] actual)
        {
            Assert.Equal(expected.Length, actual.Length);
            for (int i = 0; i < expected.Length; i++)
            {
                Assert.Equal(expected[i], actual[i], 9);
            }
        }
    }
}
