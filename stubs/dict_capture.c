/* Stand-in for the device's native capture library dict_capture.dll (see
 * src/DalveRix/WaveAudio/DictCapture.cs); Mono loads it as libdict_capture.so.
 * There is no microphone here: the samples come from the WAV file named by the environment
 * variable DICT_CAPTURE_SOURCE, looped, or are silence when it is unset, as many as the
 * wall-clock time recorded, pauses left out. They are written when recording stops: a WAV file
 * with the canonical 44-byte header in the asked format, or an MP3 file, mono, 8000 Hz,
 * 64 kbit/s CBR, encoded with libmp3lame. dict_checktype, the licence check, refuses every code. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <lame/lame.h>

typedef struct {
    FILE *file;
    int mp3, rate, channels, bits, paused;
    double started, recorded; /* seconds */
} recorder;

static const int rates[] = { 8000, 11025, 22050, 44100 };

static double now(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec + t.tv_nsec / 1e9;
}

static void put32(unsigned char *p, uint32_t v)
{
    p[0] = v; p[1] = v >> 8; p[2] = v >> 16; p[3] = v >> 24;
}

void *dict_capture_init(void)
{
    return calloc(1, sizeof(recorder));
}

int dict_checktype(const void *code, const uint16_t *id)
{
    return 1;
}

/* Opens a UTF-16 path for writing, the device's backslashes read as slashes. */
static FILE *open_path(const uint16_t *w)
{
    char path[4096];
    size_t n = 0;
    for (; *w && n < sizeof path - 5; w++) {
        uint32_t c = *w;
        if (c >= 0xD800 && c < 0xDC00 && w[1] >= 0xDC00 && w[1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*++w - 0xDC00);
        if (c == '\\') c = '/';
        if (c < 0x80) {
            path[n++] = c;
        } else if (c < 0x800) {
            path[n++] = 0xC0 | c >> 6;
            path[n++] = 0x80 | (c & 0x3F);
        } else if (c < 0x10000) {
            path[n++] = 0xE0 | c >> 12;
            path[n++] = 0x80 | (c >> 6 & 0x3F);
            path[n++] = 0x80 | (c & 0x3F);
        } else {
            path[n++] = 0xF0 | c >> 18;
            path[n++] = 0x80 | (c >> 12 & 0x3F);
            path[n++] = 0x80 | (c >> 6 & 0x3F);
            path[n++] = 0x80 | (c & 0x3F);
        }
    }
    path[n] = 0;
    return fopen(path, "w+b");
}

static void write_header(recorder *r, uint32_t size)
{
    unsigned char h[44] = { 0 };
    int align = r->channels * r->bits / 8;
    memcpy(h, "RIFF", 4);
    put32(h + 4, 36 + size);
    memcpy(h + 8, "WAVEfmt ", 8);
    put32(h + 16, 16);
    h[20] = 1;
    h[22] = r->channels;
    put32(h + 24, r->rate);
    put32(h + 28, r->rate * align);
    h[32] = align;
    h[34] = r->bits;
    memcpy(h + 36, "data", 4);
    put32(h + 40, size);
    fseek(r->file, 0, SEEK_SET);
    fwrite(h, 1, 44, r->file);
}

static int start(recorder *r, const uint16_t *path, int mp3, int rate, int channels, int bits)
{
    if (!r || r->file || !(r->file = open_path(path))) return -1;
    r->mp3 = mp3;
    r->rate = rate;
    r->channels = channels;
    r->bits = bits;
    r->paused = 0;
    r->recorded = 0;
    r->started = now();
    if (!mp3) write_header(r, 0);
    return 0;
}

int dict_record_start_pcm(recorder *r, const uint16_t *file, int samples, int channel, int bits)
{
    return start(r, file, 0, rates[samples & 3], channel ? 2 : 1, bits ? 16 : 8);
}

int dict_record_start_mp3(recorder *r, const uint16_t *path)
{
    return start(r, path, 1, 8000, 1, 16);
}

int dict_record_pause(recorder *r)
{
    if (!r || !r->file || r->paused) return -1;
    r->recorded += now() - r->started;
    r->paused = 1;
    return 0;
}

int dict_record_resume(recorder *r)
{
    if (!r || !r->file || !r->paused) return -1;
    r->started = now();
    r->paused = 0;
    return 0;
}

/* count 16-bit mono samples of the source file's first channel, looped; silence without one. */
static int16_t *microphone(long count)
{
    int16_t *pcm = calloc(count + 1, sizeof *pcm);
    const char *name = getenv("DICT_CAPTURE_SOURCE");
    FILE *f = name ? fopen(name, "rb") : NULL;
    unsigned char h[16], *data = NULL;
    long size = 0, frame = 0, frames, i;
    int bits = 16;
    if (!f) return pcm;
    fseek(f, 12, SEEK_SET);
    while (fread(h, 1, 8, f) == 8) {
        long len = h[4] | h[5] << 8 | h[6] << 16 | (long)h[7] << 24;
        if (!memcmp(h, "data", 4)) {
            size = len;
            break;
        }
        if (!memcmp(h, "fmt ", 4) && len >= 16 && fread(h, 1, 16, f) == 16) {
            bits = h[14];
            frame = h[2] * bits / 8;
            len -= 16;
        }
        fseek(f, len + (len & 1), SEEK_CUR);
    }
    if (frame > 0 && size >= frame && (data = malloc(size)) && fread(data, 1, size, f) == (size_t)size) {
        frames = size / frame;
        for (i = 0; i < count; i++) {
            unsigned char *s = data + (i % frames) * frame;
            pcm[i] = bits == 8 ? (s[0] - 128) * 256 : (int16_t)(s[0] | s[1] << 8);
        }
    }
    free(data);
    fclose(f);
    return pcm;
}

static void write_mp3(recorder *r, int16_t *pcm, long count)
{
    int size = count + count / 4 + 7200, n;
    unsigned char *mp3 = malloc(size);
    lame_global_flags *gf = lame_init();
    lame_set_in_samplerate(gf, 8000);
    lame_set_out_samplerate(gf, 8000);
    lame_set_num_channels(gf, 1);
    lame_set_mode(gf, MONO);
    lame_set_VBR(gf, vbr_off);
    lame_set_brate(gf, 64);
    lame_init_params(gf);
    n = lame_encode_buffer(gf, pcm, pcm, count, mp3, size);
    n += lame_encode_flush(gf, mp3 + n, size - n);
    fwrite(mp3, 1, n, r->file);
    lame_mp3_tags_fid(gf, r->file);
    lame_close(gf);
    free(mp3);
}

static void write_pcm(recorder *r, int16_t *pcm, long count)
{
    long i;
    int c;
    for (i = 0; i < count; i++) {
        for (c = 0; c < r->channels; c++) {
            if (r->bits == 8) {
                fputc((pcm[i] >> 8) + 128, r->file);
            } else {
                fputc(pcm[i] & 0xFF, r->file);
                fputc((pcm[i] >> 8) & 0xFF, r->file);
            }
        }
    }
    write_header(r, count * r->channels * r->bits / 8);
}

int dict_record_stop(recorder *r)
{
    long count;
    int16_t *pcm;
    if (!r || !r->file) return -1;
    if (!r->paused) r->recorded += now() - r->started;
    count = (long)(r->recorded * r->rate);
    pcm = microphone(count);
    if (r->mp3) write_mp3(r, pcm, count);
    else write_pcm(r, pcm, count);
    free(pcm);
    fclose(r->file);
    r->file = NULL;
    return 0;
}
