/*
 * Fills one unmanaged block with samples and runs three statistics through a local function that
 * reuses a second block for their outputs. It then windows and transforms the first block in place
 * and scans its bins. Check turns any nonzero status into an exception.
 */
using System;
using System.Runtime.InteropServices;
using Agilent.SA.AppsDsp;

// Samples a sine of amplitude 2 at 125 Hz plus an offset of 0.5, prints a few statistics, then
// windows it, takes its FFT and prints the peak bin and its magnitude.
const int n = 64;
var block = new Types.DspInput { Delta = 1e-3, Alloc = n, Points = n };
var result = new Types.DspInput();
unsafe
{
    block.Data = (double*)Marshal.AllocHGlobal(n * sizeof(double));
    for (int i = 0; i < n; i++)
    {
        block.Data[i] = 0.5 + 2 * Math.Sin(2 * Math.PI * 125 * i * block.Delta);
    }
}

void Print(string name, Statistic statistic)
{
    Check(statistic(ref block, ref result));
    unsafe
    {
        Console.WriteLine($"{name}: {result.Data[0]:F4}");
    }
}

// The statistics run first because dspi_window2 and dspi_rfft overwrite block in place.
Print("mean", Api.dsps_mean);
Print("rms", Api.dsps_rms);
Print("max", Api.dsps_max);
Check(Api.dspi_window2(ref block, Types.DSP_WINDOW_HANN, Types.DSP_WINDOW_CORR_NARROW, 0));
Check(Api.dspi_rfft(ref block));
int peak = 1;
double magnitude = 0;
unsafe
{
    // Bin 0 holds the 0.5 offset and is skipped. With 64 samples 1 ms apart, the bins are 1/(64 ×
    // 0.001) = 15.625 Hz apart, so 125 Hz lands in bin 8.
    for (int k = 1; k < block.Points; k++)
    {
        double m = Math.Sqrt(block.Data[2 * k] * block.Data[2 * k] + block.Data[2 * k + 1] * block.Data[2 * k + 1]);
        if (m > magnitude)
        {
            peak = k;
            magnitude = m;
        }
    }
}
Console.WriteLine($"peak: bin {peak} ({peak * block.Delta} Hz), magnitude {magnitude:F4}");
Check(Api.dsp_destroy(ref block));
Check(Api.dsp_destroy(ref result));

static void Check(int status)
{
    if (status != 0)
    {
        throw new InvalidOperationException("dsp call refused");
    }
}

delegate int Statistic(ref Types.DspInput data, ref Types.DspInput result);
