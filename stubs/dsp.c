/* Stand-in for the native dsp.dll that src/Api.cs binds, which cannot be had: a small C library
 * doing the real math, per shared/dsp-standin.md. Built by stubs/dsp.targets as libdsp.dll.so. */
#include <math.h>
#include <stdlib.h>
#include <string.h>
#include <gsl/gsl_fft_complex.h>

/* Types.DspInput, field for field. */
typedef struct
{
    double delta;
    double *data;
    int alloc, points, complex;
    void *extra;
} DspInput;

#define W(b) ((b)->complex ? 2 : 1)
#define DFT_INVERSE 0x01
#define DFT_ZOOM 0x02
#define DFT_TIME_CENTERED 0x10
#define DFT_PLAIN 0x80

/* A length that a transform refuses: below 1, or not a power of two where one is asked for. */
static int bad_length(int n, int pow2)
{
    return n < 1 || (pow2 && (n & (n - 1)));
}

/* Makes room for n doubles; a block with no data grows from nothing. */
static int grow(DspInput *b, int n)
{
    double *d;
    if (n <= b->alloc)
        return 0;
    if (!(d = realloc(b->data, n * sizeof *d)))
        return -1;
    b->data = d;
    b->alloc = n;
    return 0;
}

/* Moves point i of n points, w doubles each, to (i + k) mod n. */
static void rot(double *d, int n, int w, int k)
{
    double *t = malloc(n * w * sizeof *t);
    for (int i = 0; i < n; i++)
        memcpy(t + (i + k) % n * w, d + i * w, w * sizeof *t);
    memcpy(d, t, n * w * sizeof *t);
    free(t);
}

int dsp_destroy(DspInput *b)
{
    free(b->data);
    b->data = NULL;
    b->alloc = b->points = 0;
    return 0;
}

int dspi_scale(DspInput *b, double s)
{
    for (int i = 0; i < b->points * W(b); i++)
        b->data[i] *= s;
    return 0;
}

int dspi_conj(DspInput *b)
{
    for (int i = 0; b->complex && i < b->points; i++)
        b->data[2 * i + 1] = -b->data[2 * i + 1];
    return 0;
}

int dspi_rev(DspInput *b)
{
    int w = W(b), n = b->points;
    for (int i = 0; i < n / 2; i++)
        for (int j = 0; j < w; j++)
        {
            double t = b->data[i * w + j];
            b->data[i * w + j] = b->data[(n - 1 - i) * w + j];
            b->data[(n - 1 - i) * w + j] = t;
        }
    return 0;
}

int dspi_swap_halves(DspInput *b)
{
    if (b->points > 0)
        rot(b->data, b->points, W(b), b->points / 2);
    return 0;
}

static int dft(DspInput *b, int dir, int pow2)
{
    int n = b->points, inv = dir & DFT_INVERSE;
    if (bad_length(n, pow2) || grow(b, 2 * n))
        return -1;
    double *d = b->data;
    for (int i = n - 1; !b->complex && i >= 0; i--)
    {
        d[2 * i] = d[i];
        d[2 * i + 1] = 0;
    }
    b->complex = 1;
    if (dir & (inv ? DFT_ZOOM : DFT_TIME_CENTERED))
        rot(d, n, 2, inv ? (n + 1) / 2 : n / 2);
    gsl_fft_complex_wavetable *wt = gsl_fft_complex_wavetable_alloc(n);
    gsl_fft_complex_workspace *ws = gsl_fft_complex_workspace_alloc(n);
    gsl_fft_complex_transform(d, 1, n, wt, ws, inv ? gsl_fft_backward : gsl_fft_forward);
    gsl_fft_complex_workspace_free(ws);
    gsl_fft_complex_wavetable_free(wt);
    if (!inv && !(dir & DFT_PLAIN))
        dspi_scale(b, 1.0 / n);
    if (dir & (inv ? DFT_TIME_CENTERED : DFT_ZOOM))
        rot(d, n, 2, inv ? (n + 1) / 2 : n / 2);
    if (b->delta != 0)
        b->delta = 1 / (n * b->delta);
    return 0;
}

int dspi_dft(DspInput *b, int dir) { return dft(b, dir, 0); }
int dspi_fft(DspInput *b, int dir) { return dft(b, dir, 1); }

static int rdft(DspInput *b, int pow2)
{
    if (b->complex || dft(b, 0, pow2))
        return -1;
    b->points = b->points / 2 + 1;
    return 0;
}

int dspi_rdft(DspInput *b) { return rdft(b, 0); }
int dspi_rfft(DspInput *b) { return rdft(b, 1); }

int dspi_orecon(DspInput *b, int odd)
{
    int m = b->points, n = 2 * (m - 1) + (odd != 0);
    if (!b->complex || n < 1 || grow(b, 2 * n))
        return -1;
    for (int k = m; k < n; k++)
    {
        b->data[2 * k] = b->data[2 * (n - k)];
        b->data[2 * k + 1] = -b->data[2 * (n - k) + 1];
    }
    b->points = n;
    return 0;
}

static int irdft(DspInput *b, int odd, int pow2)
{
    int n = 2 * (b->points - 1) + (odd != 0);
    if (!b->complex || bad_length(n, pow2) || dspi_orecon(b, odd))
        return -1;
    dft(b, DFT_INVERSE, 0);
    for (int i = 0; i < n; i++)
        b->data[i] = b->data[2 * i];
    b->complex = 0;
    return 0;
}

int dspi_irdft(DspInput *b, int odd) { return irdft(b, odd, 0); }
int dspi_irfft(DspInput *b) { return irdft(b, 0, 1); }

/* Zeros go z1 before the data and the rest after its first h points. */
int dspi_zpad2(DspInput *b, int length, int flags)
{
    int n = b->points, w = W(b), pos = flags & 1792, corr = flags & 3;
    int z1 = pos == 256 ? (length - n) / 2 : pos == 512 ? length - n : 0;
    int h = pos == 768 ? (n + 1) / 2 : n;
    if (length < n || pos > 768 || corr == 3 || grow(b, length * w))
        return -1;
    dspi_scale(b, corr == 0 ? (double)length / n : corr == 1 ? sqrt((double)length / n) : 1);
    double *d = b->data;
    memmove(d + (length - n + h) * w, d + h * w, (n - h) * w * sizeof *d);
    memmove(d + z1 * w, d, h * w * sizeof *d);
    memset(d, 0, z1 * w * sizeof *d);
    memset(d + (z1 + h) * w, 0, (length - n - z1) * w * sizeof *d);
    b->points = length;
    return 0;
}
