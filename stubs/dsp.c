/* Stand-in for the native dsp.dll that src/Api.cs binds, which cannot be had: a small C library
 * doing the real math, per shared/dsp-standin.md. Built by stubs/dsp.targets as libdsp.dll.so. */
#include <math.h>
#include <stdlib.h>
#include <string.h>
#include <gsl/gsl_errno.h>
#include <gsl/gsl_fft_complex.h>
#include <gsl/gsl_sf_bessel.h>
#include <gsl/gsl_sort.h>
#include <gsl/gsl_statistics_double.h>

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
#define CORR_NARROW 0
#define CORR_WIDE 1
#define CORR_FIXED 2
#define CORR_FIR 4
#define ZPAD_CORR_MASK 3
#define ZPAD_ZERO_ENDS 256
#define ZPAD_ZERO_LEFT 512
#define ZPAD_ZERO_MID 768
#define ZPAD_ZERO_MASK 1792
#define WINDOW_CORR_BIGMASK 0x0f
#define WINDOW_SWAP 0x10
#define MAX_WINDOW_TYPE 24

/* Overflow in I0 gives infinity instead of GSL's abort. */
__attribute__((constructor)) static void init(void)
{
    gsl_set_error_handler_off();
}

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
    int n = b->points, inv = dir & DFT_INVERSE, half = inv ? (n + 1) / 2 : n / 2;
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
        rot(d, n, 2, half);
    gsl_fft_complex_wavetable *wt = gsl_fft_complex_wavetable_alloc(n);
    gsl_fft_complex_workspace *ws = gsl_fft_complex_workspace_alloc(n);
    gsl_fft_complex_transform(d, 1, n, wt, ws, inv ? gsl_fft_backward : gsl_fft_forward);
    gsl_fft_complex_workspace_free(ws);
    gsl_fft_complex_wavetable_free(wt);
    if (!inv && !(dir & DFT_PLAIN))
        dspi_scale(b, 1.0 / n);
    if (dir & (inv ? DFT_TIME_CENTERED : DFT_ZOOM))
        rot(d, n, 2, half);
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
    if (bad_length(n, pow2) || dspi_orecon(b, odd))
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
    int n = b->points, w = W(b), pos = flags & ZPAD_ZERO_MASK, corr = flags & ZPAD_CORR_MASK;
    int z1 = pos == ZPAD_ZERO_ENDS ? (length - n) / 2 : pos == ZPAD_ZERO_LEFT ? length - n : 0;
    int h = pos == ZPAD_ZERO_MID ? (n + 1) / 2 : n;
    if (length < n || pos > ZPAD_ZERO_MID || corr == ZPAD_CORR_MASK || grow(b, length * w))
        return -1;
    dspi_scale(b, corr == CORR_NARROW ? (double)length / n : corr == CORR_WIDE ? sqrt((double)length / n) : 1);
    double *d = b->data;
    memmove(d + (length - n + h) * w, d + h * w, (n - h) * w * sizeof *d);
    memmove(d + z1 * w, d, h * w * sizeof *d);
    memset(d, 0, z1 * w * sizeof *d);
    memset(d + (z1 + h) * w, 0, (length - n - z1) * w * sizeof *d);
    b->points = length;
    return 0;
}

/* Each point x becomes f(x). */
static int map(DspInput *b, double (*f)(double))
{
    if (b->complex)
        return -1;
    for (int i = 0; i < b->points; i++)
        b->data[i] = f(b->data[i]);
    return 0;
}

int dspi_besi0(DspInput *b) { return map(b, gsl_sf_bessel_I0); }
int dspi_besj0(DspInput *b) { return map(b, j0); }
int dspi_besj1(DspInput *b) { return map(b, j1); }
int dspi_besy0(DspInput *b) { return map(b, y0); }
int dspi_besy1(DspInput *b) { return map(b, y1); }

/* Cosine sums sum_k (-1)^k a_k cos(2 pi k x) by window type; Bartlett and Gausstop are not sums.
 * The flat tops are Heinzel, Ruediger and Schilling's (2002) and Stanford Research's. */
static const double cosines[14][7] = {
    {1}, {0}, {.5, .5}, {.54, .46}, {.42, .5, .08}, {.42323, .49755, .07922},
    {.35875, .48829, .14128, .01168}, {0},
    {1, 1.90796, 1.07349, .18199},                                               /* FLAT4: HFT70 */
    {1, 1.9383379, 1.3045202, .4028270, .0350665},                               /* FLAT5: HFT95 */
    {1, 1.9575375, 1.4780705, .6367431, .1228389, .0066288},                     /* FLAT6: HFT116D */
    {1, 1.96760033, 1.57983607, .81123644, .22583558, .02773848, .00090360},     /* FLAT7: HFT144D */
    {1, 1.942604, 1.340318, .440811, .043097},                                   /* P501: HFT90D */
    {1, 1.93, 1.29, .388, .028},                                                 /* P601: FTSRS */
};

/* Window type t at x in [0, 1). */
static double wval(int t, double x)
{
    double u = 2 * x - 1, v = 0;
    if (t == 1)
        return 1 - fabs(u);
    if (t == 7 || (t >= 20 && t <= 22))
    {
        v = t == 7 ? 2.5 : sqrt((60 + 10 * (t - 20)) * M_LN10 / 10);
        return exp(-v * v * u * u / 2);
    }
    if (t >= 14 && t <= 19)
    {
        v = 0.1102 * (70 + 10 * (t - 14) - 8.7);
        return gsl_sf_bessel_I0(v * sqrt(1 - u * u)) / gsl_sf_bessel_I0(v);
    }
    if (t == 23)
        return u == 0 ? 1 : sin(M_PI * u) / (M_PI * u);
    if (t == 24)
        return x < .125 ? .5 - .5 * cos(M_PI * x / .125) : x > .875 ? .5 - .5 * cos(M_PI * (1 - x) / .125) : 1;
    for (int k = 0; k < 7; k++)
        v += (k % 2 ? -1 : 1) * cosines[t][k] * cos(2 * M_PI * k * x);
    return v;
}

/* The window of len points, corrected as scale asks; *m gets its point count, sum[0] and sum[1]
 * the sums of w and w^2 before the correction. NULL: refused. */
static double *window(int t, int scale, double len, int *m, double *sum)
{
    int corr = scale & WINDOW_CORR_BIGMASK;
    double c, *w;
    if (t < 0 || t > MAX_WINDOW_TYPE || (corr & (corr - 1)))
        return NULL;
    *m = (int)ceil(len);
    w = malloc((*m + 1) * sizeof *w);
    sum[0] = sum[1] = 0;
    for (int i = 0; i < *m; i++)
    {
        w[i] = wval(t, scale & WINDOW_SWAP ? fmod(i / len + .5, 1) : i / len);
        sum[0] += w[i];
        sum[1] += w[i] * w[i];
    }
    c = corr == CORR_NARROW ? *m / sum[0] : corr == CORR_WIDE ? sqrt(*m / sum[1]) : corr == CORR_FIR ? 1 / sum[0] : 1;
    for (int i = 0; i < *m; i++)
        w[i] *= c;
    return w;
}

int dspi_window2(DspInput *b, int window_type, int scaleType, double winLength)
{
    int m, w = W(b);
    double sum[2], *win = window(window_type, scaleType, winLength > 0 ? winLength : b->points, &m, sum);
    if (!win)
        return -1;
    for (int i = 0; i < b->points * w; i++)
        b->data[i] *= i / w < m ? win[i / w] : 0;
    free(win);
    return 0;
}

int dsp_window_enbw(double *enbw, int wnd, int length)
{
    int m;
    double sum[2], *w = length < 1 ? NULL : window(wnd, CORR_FIXED, length, &m, sum);
    if (!w)
        return -1;
    *enbw = length * sum[1] / (sum[0] * sum[0]);
    free(w);
    return 0;
}

enum { MAX, MIN, MEAN, MEDIAN, RMS, SD, VAR };

/* Puts a statistic of d's points into r as one real point. */
static int stat(DspInput *d, DspInput *r, int kind)
{
    int n = d->points;
    double v, *x = d->data, *t;
    if (d->complex || n < (kind >= SD ? 2 : 1) || grow(r, 1))
        return -1;
    switch (kind)
    {
    case MAX: v = gsl_stats_max(x, 1, n); break;
    case MIN: v = gsl_stats_min(x, 1, n); break;
    case MEAN: v = gsl_stats_mean(x, 1, n); break;
    case MEDIAN:
        t = malloc(n * sizeof *t);
        memcpy(t, x, n * sizeof *t);
        gsl_sort(t, 1, n);
        v = gsl_stats_median_from_sorted_data(t, 1, n);
        free(t);
        break;
    case RMS: v = sqrt(gsl_stats_tss_m(x, 1, n, 0) / n); break;
    case SD: v = gsl_stats_sd(x, 1, n); break;
    default: v = gsl_stats_variance(x, 1, n);
    }
    r->data[0] = v;
    r->points = 1;
    r->complex = 0;
    return 0;
}

int dsps_max(DspInput *d, DspInput *r) { return stat(d, r, MAX); }
int dsps_min(DspInput *d, DspInput *r) { return stat(d, r, MIN); }
int dsps_mean(DspInput *d, DspInput *r) { return stat(d, r, MEAN); }
int dsps_median(DspInput *d, DspInput *r) { return stat(d, r, MEDIAN); }
int dsps_rms(DspInput *d, DspInput *r) { return stat(d, r, RMS); }
int dsps_samp_stddev(DspInput *d, DspInput *r) { return stat(d, r, SD); }
int dsps_samp_var(DspInput *d, DspInput *r) { return stat(d, r, VAR); }

int dspi_phase(DspInput *b)
{
    if (!b->complex)
        return -1;
    for (int i = 0; i < b->points; i++)
        b->data[i] = atan2(b->data[2 * i + 1], b->data[2 * i]);
    b->complex = 0;
    return 0;
}

/* Each point takes the multiple of 2 pi nearest to the previous one plus the mean recent step. */
int dspi_unwrap_wnd(DspInput *b, int wnd_len)
{
    double *y = b->data;
    if (b->complex || wnd_len < 0)
        return -1;
    for (int i = 1; i < b->points; i++)
    {
        int m = wnd_len < i - 1 ? wnd_len : i - 1;
        double p = y[i - 1] + (m ? (y[i - 1] - y[i - 1 - m]) / m : 0);
        y[i] += 2 * M_PI * round((p - y[i]) / (2 * M_PI));
    }
    return 0;
}

int dspi_unwrap(DspInput *b) { return dspi_unwrap_wnd(b, 0); }

/* temp holds the last m - 1 inputs of the stream, oldest first. */
int dspd_fir(DspInput *in, DspInput *out, DspInput *taps, double *temp)
{
    int n = in->points, m = taps->points;
    if (in->complex || taps->complex || m < 1 || grow(out, n))
        return -1;
    double *x = malloc((m + n) * sizeof *x);
    memcpy(x, temp, (m - 1) * sizeof *x);
    memcpy(x + m - 1, in->data, n * sizeof *x);
    for (int i = 0; i < n; i++)
    {
        out->data[i] = 0;
        for (int k = 0; k < m; k++)
            out->data[i] += taps->data[k] * x[m - 1 + i - k];
    }
    memcpy(temp, x + n, (m - 1) * sizeof *x);
    free(x);
    out->points = n;
    out->complex = 0;
    out->delta = in->delta;
    return 0;
}
