/*
 * Stand-in for the TechnoTrend card driver ttBdaDrvApi_Dll.dll, which exists only on Windows with
 * the card. Built as libttBdaDrvApi.so; Mono loads it through the <dllmap> in TTRemoteTray.exe.config.
 * It has the four calls that RemoteHandler makes:
 *   bdaapiOpen(cat, index)     a handle when that card is present, else NULL
 *   bdaapiOpenIR(h, cb, ctx)   RET_SUCCESS, then cb(ctx, buf) on the stand-in's own thread for each
 *                              remote key press, the code in buf[0]; RET_ERROR_HANDLE for an
 *                              unknown handle. The newest OpenIR receives the codes.
 *   bdaapiCloseIR(h)           no more codes for that handle
 *   bdaapiClose(h)             frees the handle
 * Which cards are present: the environment variable TT_KARTEN, DEVICE_CAT:index pairs separated by
 * commas ("BUDGET_2:0,USB_2:1"); default one BUDGET_2 card at index 0.
 * Remote key presses: the named pipe TT_PIPE (default /tmp/ttremote.pipe), one decimal code per
 * line: echo 12 > /tmp/ttremote.pipe
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

enum { RET_SUCCESS = 0, RET_ERROR_HANDLE = 3 };

typedef void (*IRCallback)(int context, uint32_t *buf);

/* An open card; only its address matters, as the handle. */
typedef struct Karte {
    struct Karte *next;
} Karte;

static const char *kartennamen[] = { "UNKNOWN", "BUDGET_2", "BUDGET_3", "USB_2", "USB_2_PINNACLE", "USB_2_DSS" };

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static Karte *offen = NULL;          /* handles from bdaapiOpen, not yet closed */
static Karte *empfaenger = NULL;     /* the handle of the newest OpenIR */
static IRCallback empfaenger_cb;
static int empfaenger_context;
static int leser_laeuft = 0;

static const char *pipe_pfad(void)
{
    const char *p = getenv("TT_PIPE");
    return (p && *p) ? p : "/tmp/ttremote.pipe";
}

/* Is the card cat:index listed in TT_KARTEN (default "BUDGET_2:0")? */
static int vorhanden(int cat, int index)
{
    const char *liste = getenv("TT_KARTEN");
    char puffer[256], *eintrag, *rest;
    if (cat < 0 || cat >= (int)(sizeof kartennamen / sizeof *kartennamen))
        return 0;
    snprintf(puffer, sizeof puffer, "%s", liste ? liste : "BUDGET_2:0");
    for (eintrag = strtok_r(puffer, ",", &rest); eintrag; eintrag = strtok_r(NULL, ",", &rest)) {
        char *doppelpunkt = strchr(eintrag, ':');
        if (!doppelpunkt)
            continue;
        *doppelpunkt = '\0';
        if (strcmp(eintrag, kartennamen[cat]) == 0 && atoi(doppelpunkt + 1) == index)
            return 1;
    }
    return 0;
}

static int gueltig(Karte *k)
{
    Karte *p;
    for (p = offen; p; p = p->next)
        if (p == k)
            return 1;
    return 0;
}

typedef struct {
    IRCallback cb;
    int context;
    uint32_t buf[4];
} Aufruf;

static void *rufe(void *arg)
{
    Aufruf *a = arg;
    a->cb(a->context, a->buf);
    return NULL;
}

/* Reads the pipe for ever and hands each code to the newest receiver. Each callback runs on a
   short-lived thread of its own: Mono attaches a native thread that calls into managed code and
   waits for it at exit, so the reader itself never calls in. */
static void *leser(void *arg)
{
    char zeile[64];
    (void)arg;
    for (;;) {
        FILE *f = fopen(pipe_pfad(), "r+");  /* also open for writing: no end between writers */
        if (!f) {
            sleep(1);
            continue;
        }
        while (fgets(zeile, sizeof zeile, f)) {
            char *ende;
            Aufruf a = { NULL, 0, { 0, 0, 0, 0 } };
            pthread_t thread;
            long code = strtol(zeile, &ende, 10);
            if (ende == zeile)
                continue;
            pthread_mutex_lock(&lock);
            a.cb = empfaenger ? empfaenger_cb : NULL;
            a.context = empfaenger_context;
            pthread_mutex_unlock(&lock);
            a.buf[0] = (uint32_t)code;
            if (a.cb && pthread_create(&thread, NULL, rufe, &a) == 0)
                pthread_join(thread, NULL);
        }
        fclose(f);
    }
    return NULL;
}

void *bdaapiOpen(int cat, int index)
{
    Karte *k;
    if (!vorhanden(cat, index))
        return NULL;
    k = calloc(1, sizeof *k);
    pthread_mutex_lock(&lock);
    k->next = offen;
    offen = k;
    pthread_mutex_unlock(&lock);
    return k;
}

int bdaapiOpenIR(void *handle, IRCallback cb, int context)
{
    pthread_t thread;
    pthread_mutex_lock(&lock);
    if (!gueltig(handle)) {
        pthread_mutex_unlock(&lock);
        return RET_ERROR_HANDLE;
    }
    empfaenger = handle;
    empfaenger_cb = cb;
    empfaenger_context = context;
    if (!leser_laeuft) {
        leser_laeuft = 1;
        mkfifo(pipe_pfad(), 0666);
        pthread_create(&thread, NULL, leser, NULL);
        pthread_detach(thread);
    }
    pthread_mutex_unlock(&lock);
    return RET_SUCCESS;
}

void bdaapiCloseIR(void *handle)
{
    pthread_mutex_lock(&lock);
    if (empfaenger == handle)
        empfaenger = NULL;
    pthread_mutex_unlock(&lock);
}

void bdaapiClose(void *handle)
{
    Karte **p;
    pthread_mutex_lock(&lock);
    if (empfaenger == handle)
        empfaenger = NULL;
    for (p = &offen; *p; p = &(*p)->next) {
        if (*p == handle) {
            Karte *k = *p;
            *p = k->next;
            free(k);
            break;
        }
    }
    pthread_mutex_unlock(&lock);
}
