/* Stand-in for the native DecoderLib.dll that 038 DllRtspMan calls (mapped by a Mono dllmap, see
 * stubs/rtsp/rtsp.targets): DEC_CreateAudio, DEC_DecodeAudio, DEC_EncodeAudio, DEC_Release.
 * Real conversion for the audio types 038 hands it:
 *   DEC_TYPE_PCM (0x1000)         16-bit little-endian PCM, passed through;
 *   DEC_TYPE_IMA_ADPCM (0x1001)   IMA/DVI ADPCM, 4 bits a sample, low nibble first, no block headers
 *                                 (the predictor carries over from one frame to the next); decode only;
 *   DEC_TYPE_G711_PENTA (0x1002)  G.711 A-law;
 *   DEC_TYPE_G711_IPCAM (0x1003)  G.711 mu-law.
 * Decoding gives 16-bit PCM; encoding (038 encodes to mu-law only) takes 16-bit PCM. The G.723/G.726
 * types are not available here: DEC_CreateAudio returns NULL for them, as for any unknown type.
 * Return values: 0 success, -1 failure; *pnOutLength holds the output buffer size on entry and the
 * bytes written on return. */
#include <stdlib.h>
#include <string.h>
#include <stdint.h>

#define DEC_TYPE_PCM        0x1000
#define DEC_TYPE_IMA_ADPCM  0x1001
#define DEC_TYPE_G711_PENTA 0x1002
#define DEC_TYPE_G711_IPCAM 0x1003

typedef struct {
    int type;
    int predictor;  /* IMA ADPCM state */
    int index;
} dec_t;

static const int ima_index_table[16] = { -1, -1, -1, -1, 2, 4, 6, 8, -1, -1, -1, -1, 2, 4, 6, 8 };
static const int ima_step_table[89] = {
    7, 8, 9, 10, 11, 12, 13, 14, 16, 17, 19, 21, 23, 25, 28, 31, 34, 37, 41, 45, 50, 55, 60, 66, 73, 80, 88, 97,
    107, 118, 130, 143, 157, 173, 190, 209, 230, 253, 279, 307, 337, 371, 408, 449, 494, 544, 598, 658, 724, 796,
    876, 963, 1060, 1166, 1282, 1411, 1552, 1707, 1878, 2066, 2272, 2499, 2749, 3024, 3327, 3660, 4026, 4428,
    4871, 5358, 5894, 6484, 7132, 7845, 8630, 9493, 10442, 11487, 12635, 13899, 15289, 16818, 18500, 20350,
    22385, 24623, 27086, 29794, 32767 };

static int16_t ulaw_decode(uint8_t u)
{
    int t;
    u = ~u;
    t = ((u & 0x0F) << 3) + 0x84;
    t <<= (u & 0x70) >> 4;
    return (int16_t)((u & 0x80) ? (0x84 - t) : (t - 0x84));
}

static uint8_t ulaw_encode(int16_t pcm)
{
    int sign, exponent, mantissa, s = pcm;
    sign = (s >> 8) & 0x80;
    if (sign) s = -s;
    if (s > 32635) s = 32635;
    s += 0x84;
    exponent = 7;
    for (int mask = 0x4000; (s & mask) == 0 && exponent > 0; mask >>= 1) exponent--;
    mantissa = (s >> (exponent + 3)) & 0x0F;
    return (uint8_t)~(sign | (exponent << 4) | mantissa);
}

static int16_t alaw_decode(uint8_t a)
{
    int t, seg;
    a ^= 0x55;
    t = (a & 0x0F) << 4;
    seg = (a & 0x70) >> 4;
    if (seg == 0) t += 8;
    else if (seg == 1) t += 0x108;
    else { t += 0x108; t <<= seg - 1; }
    return (int16_t)((a & 0x80) ? t : -t);
}

static int16_t ima_step(dec_t *d, int nibble)
{
    int step = ima_step_table[d->index];
    int diff = step >> 3;
    if (nibble & 1) diff += step >> 2;
    if (nibble & 2) diff += step >> 1;
    if (nibble & 4) diff += step;
    if (nibble & 8) d->predictor -= diff; else d->predictor += diff;
    if (d->predictor > 32767) d->predictor = 32767;
    if (d->predictor < -32768) d->predictor = -32768;
    d->index += ima_index_table[nibble];
    if (d->index < 0) d->index = 0;
    if (d->index > 88) d->index = 88;
    return (int16_t)d->predictor;
}

void *DEC_CreateAudio(int nDecType)
{
    dec_t *d;
    if (nDecType != DEC_TYPE_PCM && nDecType != DEC_TYPE_IMA_ADPCM && nDecType != DEC_TYPE_G711_PENTA && nDecType != DEC_TYPE_G711_IPCAM)
        return NULL;
    d = (dec_t *)calloc(1, sizeof(dec_t));
    d->type = nDecType;
    return d;
}

void DEC_Release(void *hDecID)
{
    free(hDecID);
}

static void put16(uint8_t *p, int16_t v) { p[0] = (uint8_t)(v & 0xFF); p[1] = (uint8_t)((v >> 8) & 0xFF); }

int DEC_DecodeAudio(void *hDecID, const uint8_t *pInBuf, int nInLength, uint8_t *pOutBuf, int *pnOutLength, int nKbps)
{
    dec_t *d = (dec_t *)hDecID;
    int i, need;
    (void)nKbps;
    if (d == NULL || pInBuf == NULL || pOutBuf == NULL || pnOutLength == NULL || nInLength < 0)
        return -1;
    switch (d->type) {
    case DEC_TYPE_PCM:
        if (*pnOutLength < nInLength) return -1;
        memcpy(pOutBuf, pInBuf, nInLength);
        *pnOutLength = nInLength;
        return 0;
    case DEC_TYPE_G711_IPCAM:
    case DEC_TYPE_G711_PENTA:
        need = nInLength * 2;
        if (*pnOutLength < need) return -1;
        for (i = 0; i < nInLength; i++)
            put16(pOutBuf + 2 * i, d->type == DEC_TYPE_G711_IPCAM ? ulaw_decode(pInBuf[i]) : alaw_decode(pInBuf[i]));
        *pnOutLength = need;
        return 0;
    case DEC_TYPE_IMA_ADPCM:
        need = nInLength * 4;
        if (*pnOutLength < need) return -1;
        for (i = 0; i < nInLength; i++) {
            put16(pOutBuf + 4 * i, ima_step(d, pInBuf[i] & 0x0F));
            put16(pOutBuf + 4 * i + 2, ima_step(d, pInBuf[i] >> 4));
        }
        *pnOutLength = need;
        return 0;
    }
    return -1;
}

int DEC_EncodeAudio(void *hDecID, const uint8_t *pInBuf, int nInLength, uint8_t *pOutBuf, int *pnOutLength)
{
    dec_t *d = (dec_t *)hDecID;
    int i, n;
    if (d == NULL || pInBuf == NULL || pOutBuf == NULL || pnOutLength == NULL || nInLength < 0 || d->type != DEC_TYPE_G711_IPCAM)
        return -1;
    n = nInLength / 2;
    if (*pnOutLength < n) return -1;
    for (i = 0; i < n; i++)
        pOutBuf[i] = ulaw_encode((int16_t)(pInBuf[2 * i] | (pInBuf[2 * i + 1] << 8)));
    *pnOutLength = n;
    return 0;
}
