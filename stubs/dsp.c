/* Stand-in for the native dsp.dll that src/Api.cs binds, which cannot be had: a small C library
 * doing the real math, per shared/dsp-standin.md. Built by stubs/dsp.targets as libdsp.dll.so. */
#include <math.h>
#include <stdlib.h>
#include <string.h>

/* Types.DspInput, field for field. */
typedef struct
{
    double delta;
    double *data;
    int alloc, points, complex;
    void *extra;
} DspInput;

#define W(b) ((b)->complex ? 2 : 1)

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
