/* Stands in for Windows CE's coredll.dll: the calls PDADemo makes through [DllImport("coredll.dll")].
 * Events are real (pthread mutex and condition variable). The GDI calls draw nothing and the
 * window calls find no task bar. SetLocalTime and SetSystemPowerState change nothing on this
 * machine: they append what they were asked to coredll.log in the device folder (environment
 * variable PDADEMO_DEVICE, else the working directory).
 * Build: gcc -shared -fPIC -O2 -o libcoredll.so coredll.c -lpthread */
#include <pthread.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <time.h>

typedef struct { int manual, signaled, waiters; unsigned pulses; } EVENT;
typedef struct { uint16_t wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds; } SYSTEMTIME;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t changed;
static pthread_once_t once = PTHREAD_ONCE_INIT;

static void logline(const char *fmt, ...)
{
    const char *dir = getenv("PDADEMO_DEVICE");
    char path[4096];
    FILE *f;
    va_list ap;
    snprintf(path, sizeof path, "%s/coredll.log", dir ? dir : ".");
    f = fopen(path, "a");
    if (!f) return;
    va_start(ap, fmt);
    vfprintf(f, fmt, ap);
    va_end(ap);
    fputc('\n', f);
    fclose(f);
}

static void init(void)
{
    pthread_condattr_t attr;
    pthread_condattr_init(&attr);
    pthread_condattr_setclock(&attr, CLOCK_MONOTONIC);
    pthread_cond_init(&changed, &attr);
}

void *CreateEvent(void *attributes, int manualReset, int initialState, const uint16_t *name)
{
    EVENT *ev = calloc(1, sizeof(EVENT));
    pthread_once(&once, init);
    ev->manual = manualReset;
    ev->signaled = initialState;
    return ev;
}

int CloseHandle(void *h)
{
    free(h);
    return 1;
}

/* 1 PULSE, 2 RESET, 3 SET */
int EventModify(void *h, unsigned func)
{
    EVENT *ev = h;
    pthread_mutex_lock(&lock);
    if (func == 3)
        ev->signaled = 1;
    else if (func == 2)
        ev->signaled = 0;
    else if (func == 1 && ev->manual)
        ev->pulses++;               /* releases those waiting now, stays unsignalled */
    else if (func == 1 && ev->waiters > 0)
        ev->signaled = 1;           /* the waiter that takes it resets it */
    pthread_cond_broadcast(&changed);
    pthread_mutex_unlock(&lock);
    return func >= 1 && func <= 3;
}

/* waitAll false: the lowest signalled index (an auto-reset event is reset by taking it);
 * waitAll true: 0 once all are signalled. 0x102 on timeout; 0xFFFFFFFF waits forever. */
unsigned WaitForMultipleObjects(unsigned count, void **handles, int waitAll, unsigned ms)
{
    EVENT **evs = (EVENT **)handles;
    unsigned pulses[64], i, result = 0x102;
    struct timespec deadline;
    if (count == 0 || count > 64)
        return 0xFFFFFFFF;
    clock_gettime(CLOCK_MONOTONIC, &deadline);
    deadline.tv_sec += ms / 1000;
    deadline.tv_nsec += (long)(ms % 1000) * 1000000;
    if (deadline.tv_nsec >= 1000000000) { deadline.tv_sec++; deadline.tv_nsec -= 1000000000; }

    pthread_mutex_lock(&lock);
    for (i = 0; i < count; i++) {
        pulses[i] = evs[i]->pulses;
        evs[i]->waiters++;
    }
    for (;;) {
        unsigned set = 0, first = count;
        for (i = 0; i < count; i++)
            if (evs[i]->signaled || evs[i]->pulses != pulses[i]) {
                set++;
                if (first == count) first = i;
            }
        if (!waitAll && set > 0) {
            if (!evs[first]->manual) evs[first]->signaled = 0;
            result = first;
            break;
        }
        if (waitAll && set == count) {
            for (i = 0; i < count; i++)
                if (!evs[i]->manual) evs[i]->signaled = 0;
            result = 0;
            break;
        }
        if (ms == 0xFFFFFFFF)
            pthread_cond_wait(&changed, &lock);
        else if (pthread_cond_timedwait(&changed, &lock, &deadline) != 0)
            break;
    }
    for (i = 0; i < count; i++)
        evs[i]->waiters--;
    pthread_mutex_unlock(&lock);
    return result;
}

int SetLocalTime(const SYSTEMTIME *st)
{
    logline("SetLocalTime %04u-%02u-%02u %02u:%02u:%02u", st->wYear, st->wMonth, st->wDay,
            st->wHour, st->wMinute, st->wSecond);
    return 1;
}

unsigned SetSystemPowerState(const uint16_t *state, unsigned flags, unsigned options)
{
    char name[64] = "(null)";
    int i;
    for (i = 0; state && state[i] && i < 63; i++)
        name[i] = state[i] < 128 ? (char)state[i] : '?';
    if (state) name[i] = 0;
    logline("SetSystemPowerState %s 0x%08X 0x%08X", name, flags, options);
    return 0;
}

/* No task bar on this machine. */
void *FindWindow(const uint16_t *className, const uint16_t *windowName) { return 0; }
int ShowWindow(void *hwnd, int cmdShow) { return 0; }
int SystemParametersInfo(unsigned action, unsigned param, int pvParam, unsigned winIni) { return 1; }

/* GDI: nothing is drawn; handles are distinct non-zero numbers. */
static intptr_t nextHandle = 0x1000;
static void *newHandle(void) { return (void *)__sync_add_and_fetch(&nextHandle, 4); }
void *GetStockObject(int index) { return (void *)(intptr_t)(0x100 + index); }
void *CreatePen(int style, int width, unsigned color) { return newHandle(); }
void *CreateSolidBrush(unsigned color) { return newHandle(); }
void *SelectObject(void *hdc, void *obj) { return GetStockObject(0); }
int DeleteObject(void *obj) { return 1; }
int RoundRect(void *hdc, int l, int t, int r, int b, int w, int h) { return 1; }
int FillRect(void *hdc, const void *rect, void *brush) { return 1; }
int GradientFill(void *hdc, void *vertex, unsigned nVertex, void *mesh, unsigned nMesh, unsigned mode) { return 1; }

/* Messages: no native windows here. */
unsigned GetMessagePos(void) { return 0; }
int SendMessage(void *hwnd, unsigned msg, int wParam, void *lParam) { return 0; }
intptr_t SetWindowLong(void *hwnd, int index, intptr_t newLong) { return 0; }
int CallWindowProc(void *prev, void *hwnd, unsigned msg, unsigned wParam, int lParam) { return 0; }
