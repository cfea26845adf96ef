/*
 * Stand-in for the scope device and its native library ("sloscope.dll"), built as libsloscope.so,
 * which Mono loads in its place. It is no driver: the device is present when the setting
 * SCOPE_SIGNAL names a readable signal file, one reading a line, two integers 0-255, channel A
 * then channel B. Once a state is set, readings are made by the clock (10 kHz in TwoAnalog,
 * 20 kHz in OneAnalogOneDigital), taking the file's lines in turn and looping. Each function sets
 * errno to 0 on success or to the device's error code, which Mono's SetLastError takes.
 */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define ERROR_NO_DEVICE 537002243
#define ERROR_STATE_NOT_SET 553713664
#define STATE_OFF 0
#define STATE_TWO_ANALOG 1
#define OUTPUT_OFF 0
#define OUTPUT_LOW 1
#define OUTPUT_NO_CHANGE 0xFF
#define READ_MODE_FILL_BUFFER 0
/* Readings the device holds; readings made while it is full are dropped and counted. */
#define DEVICE_BUFFER_READINGS 65536
/* The 10-bit reading, left-justified, of the internal reference (4108.047 / 4 mV) against a
 * 5 V supply: 1027 mV / 5000 mV * 1024 = 210. */
#define REFERENCE_READING (210 << 6)

typedef struct {
    uint8_t *signal;      /* channel A and B of each line of the signal file */
    size_t lines;
    uint8_t state;
    uint16_t period;
    uint8_t output[2];
    struct timespec start; /* when the current state was set */
    uint64_t taken;        /* readings since then that were read, flushed or dropped */
    uint32_t missed;
} Scope;

typedef struct {
    size_t count;
} ScopeList;

static uint8_t *loadSignal(size_t *lines)
{
    const char *path = getenv("SCOPE_SIGNAL");
    FILE *f = path ? fopen(path, "r") : NULL;
    uint8_t *signal = NULL;
    char line[128];
    int a, b;

    *lines = 0;
    if (!f)
        return NULL;
    while (fgets(line, sizeof line, f)) {
        if (sscanf(line, "%d %d", &a, &b) != 2)
            continue;
        signal = realloc(signal, (*lines + 1) * 2);
        signal[*lines * 2] = (uint8_t)a;
        signal[*lines * 2 + 1] = (uint8_t)b;
        (*lines)++;
    }
    fclose(f);
    return signal;
}

/* UTF-16 copy of an ASCII string, freshly allocated: the marshaller frees it. */
static uint16_t *wideString(const char *s)
{
    size_t n = strlen(s);
    uint16_t *w = malloc((n + 1) * sizeof *w);
    for (size_t i = 0; i <= n; i++)
        w[i] = (uint8_t)s[i];
    return w;
}

static const char *serialNumber(void)
{
    const char *serial = getenv("SCOPE_SERIAL");
    return serial ? serial : "";
}

static double secondsSince(const struct timespec *t)
{
    struct timespec now;
    clock_gettime(CLOCK_MONOTONIC, &now);
    return (now.tv_sec - t->tv_sec) + (now.tv_nsec - t->tv_nsec) / 1e9;
}

static unsigned rate(const Scope *s)
{
    return s->state == STATE_OFF ? 0 : s->state == STATE_TWO_ANALOG ? 10000 : 20000;
}

/* Readings made and still waiting in the device, after dropping those that did not fit. */
static uint64_t waiting(Scope *s)
{
    uint64_t made = (uint64_t)(secondsSince(&s->start) * rate(s));
    if (made - s->taken > DEVICE_BUFFER_READINGS) {
        s->missed += (uint32_t)(made - s->taken - DEVICE_BUFFER_READINGS);
        s->taken = made - DEVICE_BUFFER_READINGS;
    }
    return made - s->taken;
}

static uint8_t channelReading(const Scope *s, uint64_t reading, int channel)
{
    if (s->output[channel] != OUTPUT_OFF)
        return s->output[channel] == OUTPUT_LOW ? 0 : 255;
    return s->signal[(reading % s->lines) * 2 + channel];
}

#define REQUIRE_DEVICE(s, failed) \
    if (!(s)) { errno = ERROR_NO_DEVICE; return failed; }

Scope *sloscopeConnect(void)
{
    size_t lines;
    uint8_t *signal = loadSignal(&lines);
    Scope *s;

    if (lines == 0) {
        free(signal);
        errno = ERROR_NO_DEVICE;
        return NULL;
    }
    s = calloc(1, sizeof *s);
    s->signal = signal;
    s->lines = lines;
    clock_gettime(CLOCK_MONOTONIC, &s->start);
    errno = 0;
    return s;
}

void sloscopeFree(Scope *s)
{
    if (s)
        free(s->signal);
    free(s);
    errno = 0;
}

uint16_t *sloscopeGetSerialNumber(Scope *s)
{
    REQUIRE_DEVICE(s, NULL);
    uint16_t *serial = wideString(serialNumber());
    errno = 0;
    return serial;
}

void sloscopeSetState(Scope *s, uint8_t state)
{
    REQUIRE_DEVICE(s, );
    s->state = state;
    s->taken = 0;
    s->missed = 0;
    clock_gettime(CLOCK_MONOTONIC, &s->start);
    errno = 0;
}

uint8_t sloscopeGetState(Scope *s)
{
    REQUIRE_DEVICE(s, 0);
    errno = 0;
    return s->state;
}

uint16_t sloscopeGetReferenceVoltage(Scope *s)
{
    REQUIRE_DEVICE(s, 0);
    errno = 0;
    return REFERENCE_READING;
}

uint32_t sloscopeRead(Scope *s, uint8_t *buffer, uint32_t bufferLength, uint8_t readMode, uint32_t timeoutMS)
{
    REQUIRE_DEVICE(s, 0);
    uint64_t wanted = bufferLength / 2, n;
    struct timespec called;

    if (s->state == STATE_OFF) {
        errno = ERROR_STATE_NOT_SET;
        return 0;
    }
    clock_gettime(CLOCK_MONOTONIC, &called);
    while (readMode == READ_MODE_FILL_BUFFER && waiting(s) < wanted
           && secondsSince(&called) * 1000 < timeoutMS) {
        struct timespec pause = { 0, 1000000 };
        nanosleep(&pause, NULL);
    }
    n = waiting(s);
    if (n > wanted)
        n = wanted;
    for (uint64_t i = 0; i < n; i++) {
        buffer[i * 2] = channelReading(s, s->taken + i, 0);
        buffer[i * 2 + 1] = channelReading(s, s->taken + i, 1);
    }
    s->taken += n;
    errno = 0;
    return (uint32_t)(n * 2);
}

void sloscopeFlushBuffers(Scope *s)
{
    REQUIRE_DEVICE(s, );
    s->taken += waiting(s);
    errno = 0;
}

uint32_t sloscopeCheckMissedReadings(Scope *s)
{
    REQUIRE_DEVICE(s, 0);
    waiting(s);
    errno = 0;
    return s->missed;
}

uint32_t sloscopeCheckMissedFrames(Scope *s)
{
    REQUIRE_DEVICE(s, 0);
    errno = 0;
    return 0;
}

void sloscopeSetPeriod(Scope *s, uint16_t period)
{
    REQUIRE_DEVICE(s, );
    s->period = period;
    errno = 0;
}

uint16_t sloscopeGetPeriod(Scope *s)
{
    REQUIRE_DEVICE(s, 0);
    errno = 0;
    return s->period;
}

void sloscopeSetOutputState(Scope *s, uint8_t channelAOutputState, uint8_t channelBOutputState)
{
    REQUIRE_DEVICE(s, );
    if (channelAOutputState != OUTPUT_NO_CHANGE)
        s->output[0] = channelAOutputState;
    if (channelBOutputState != OUTPUT_NO_CHANGE)
        s->output[1] = channelBOutputState;
    errno = 0;
}

uint16_t sloscopeGetOutputState(Scope *s)
{
    REQUIRE_DEVICE(s, 0);
    errno = 0;
    return (uint16_t)(s->output[0] | s->output[1] << 8);
}

ScopeList *sloscopeListCreate(void)
{
    size_t lines;
    ScopeList *list = calloc(1, sizeof *list);
    free(loadSignal(&lines));
    list->count = lines > 0;
    errno = 0;
    return list;
}

uint16_t *sloscopeListGetSerialNumber(ScopeList *list, uint8_t index)
{
    REQUIRE_DEVICE(list, NULL);
    uint16_t *serial = index < list->count ? wideString(serialNumber()) : NULL;
    errno = 0;
    return serial;
}

void sloscopeListDestroy(ScopeList *list)
{
    free(list);
    errno = 0;
}
