/*
 * Stand-in for the Windows desktop: the user32.dll functions that Form1 calls and kernel32.dll's
 * Beep, on the X display. Built as libuser32.so; Mono loads it for both DLLs through the <dllmap>
 * entries in TTRemoteTray.exe.config.
 *   EnumWindows                 calls back for each top-level client window (_NET_CLIENT_LIST of
 *                               the window manager, else the root's children) whose owner process
 *                               is known, until the callback returns 0
 *   GetWindowThreadProcessId    the owner's pid: _NET_WM_PID, else the X-Resource extension
 *   GetWindowText               the title (_NET_WM_NAME, else WM_NAME), UTF-8
 *   SendMessage                 an X ClientMessage to the window: message_type atom _WIN32_MESSAGE,
 *                               format 32, data.l[0] = msg, data.l[1] = wParam, data.l[2] = lParam
 *   GetForegroundWindow, SetForegroundWindow, SetActiveWindow, SetFocus
 *                               read and set the focused, raised window
 *   keybd_event                 presses or releases the key of a virtual-key code through XTest
 *   mouse_event                 relative moves and buttons 1 (left) and 3 (right) through XTest
 *   Beep                        writes "Beep <Hz> Hz <ms> ms" to standard error
 * Calls come from the UI thread and the driver's thread: one display connection behind a lock.
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <X11/Xatom.h>
#include <X11/Xlib.h>
#include <X11/keysym.h>
#include <X11/extensions/XRes.h>
#include <X11/extensions/XTest.h>

typedef int (*EnumWindowsProc)(uintptr_t hwnd, int lParam);

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static Display *dpy = NULL;
static int (*vorheriger_handler)(Display *, XErrorEvent *);

/* Errors on this connection (a window that is gone, one not yet viewable) are ignored; the
   program's own connection keeps its handler. */
static int fehler_handler(Display *d, XErrorEvent *e)
{
    if (d == dpy || !vorheriger_handler)
        return 0;
    return vorheriger_handler(d, e);
}

/* Takes the lock and gives the display, opened on first use. */
static Display *anzeige(void)
{
    pthread_mutex_lock(&lock);
    if (!dpy) {
        dpy = XOpenDisplay(NULL);
        vorheriger_handler = XSetErrorHandler(fehler_handler);
    }
    return dpy;
}

static void freigeben(void)
{
    if (dpy)
        XSync(dpy, False);
    pthread_mutex_unlock(&lock);
}

static unsigned char *eigenschaft(Window w, const char *name, Atom typ, unsigned long *anzahl)
{
    Atom tatsaechlich;
    int format;
    unsigned long rest;
    unsigned char *daten = NULL;
    *anzahl = 0;
    if (XGetWindowProperty(dpy, w, XInternAtom(dpy, name, False), 0, 65536, False, typ,
                           &tatsaechlich, &format, anzahl, &rest, &daten) != Success || !daten) {
        *anzahl = 0;
        return NULL;
    }
    return daten;
}

static unsigned long pid_von(Window w)
{
    unsigned long anzahl, pid = 0;
    unsigned char *daten = eigenschaft(w, "_NET_WM_PID", XA_CARDINAL, &anzahl);
    XResClientIdSpec spec;
    XResClientIdValue *ids = NULL;
    long n = 0, i;
    if (daten) {
        if (anzahl > 0)
            pid = ((unsigned long *)daten)[0];
        XFree(daten);
        if (pid)
            return pid;
    }
    spec.client = w;
    spec.mask = XRES_CLIENT_ID_PID_MASK;
    if (XResQueryClientIds(dpy, 1, &spec, &n, &ids) == Success) {
        for (i = 0; i < n && !pid; i++)
            if (XResGetClientPid(&ids[i]) > 0)
                pid = (unsigned long)XResGetClientPid(&ids[i]);
        XResClientIdsDestroy(n, ids);
    }
    return pid;
}

int EnumWindows(EnumWindowsProc callback, int lParam)
{
    Window *fenster = NULL, *kinder = NULL, wurzel, eltern;
    unsigned long anzahl = 0, i, n = 0;
    unsigned int kinderzahl = 0;
    unsigned char *liste;
    Display *d = anzeige();
    if (!d) {
        freigeben();
        return 0;
    }
    liste = eigenschaft(DefaultRootWindow(d), "_NET_CLIENT_LIST", XA_WINDOW, &anzahl);
    if (!liste && XQueryTree(d, DefaultRootWindow(d), &wurzel, &eltern, &kinder, &kinderzahl))
        anzahl = kinderzahl;
    fenster = calloc(anzahl + 1, sizeof *fenster);
    for (i = 0; i < anzahl; i++) {
        Window w = liste ? ((unsigned long *)liste)[i] : kinder[i];
        if (pid_von(w) > 0)
            fenster[n++] = w;
    }
    if (liste)
        XFree(liste);
    if (kinder)
        XFree(kinder);
    freigeben();
    /* The callback calls back into this library, so it runs without the lock. */
    for (i = 0; i < n; i++)
        if (callback(fenster[i], lParam) == 0)
            break;
    free(fenster);
    return 1;
}

unsigned int GetWindowThreadProcessId(uintptr_t hwnd, unsigned int *pid)
{
    unsigned long p = 0;
    if (anzeige())
        p = pid_von(hwnd);
    freigeben();
    if (pid)
        *pid = (unsigned int)p;
    return (unsigned int)p;
}

int GetWindowText(uintptr_t hwnd, char *text, int max)
{
    unsigned long anzahl = 0;
    unsigned char *titel = NULL;
    char *name = NULL;
    int laenge = 0;
    if (max <= 0)
        return 0;
    text[0] = '\0';
    if (anzeige()) {
        titel = eigenschaft(hwnd, "_NET_WM_NAME", XInternAtom(dpy, "UTF8_STRING", False), &anzahl);
        if (titel)
            snprintf(text, max, "%s", (char *)titel);
        else if (XFetchName(dpy, hwnd, &name) && name)
            snprintf(text, max, "%s", name);
        laenge = (int)strlen(text);
        if (titel)
            XFree(titel);
        if (name)
            XFree(name);
    }
    freigeben();
    return laenge;
}

intptr_t SendMessage(uintptr_t hwnd, int msg, int wParam, int lParam)
{
    XEvent ev;
    if (!hwnd)
        return 0;
    if (anzeige()) {
        memset(&ev, 0, sizeof ev);
        ev.xclient.type = ClientMessage;
        ev.xclient.window = hwnd;
        ev.xclient.message_type = XInternAtom(dpy, "_WIN32_MESSAGE", False);
        ev.xclient.format = 32;
        ev.xclient.data.l[0] = msg;
        ev.xclient.data.l[1] = wParam;
        ev.xclient.data.l[2] = lParam;
        XSendEvent(dpy, hwnd, False, NoEventMask, &ev);
    }
    freigeben();
    return 0;
}

uintptr_t GetForegroundWindow(void)
{
    Window fokus = 0;
    int zurueck;
    if (anzeige())
        XGetInputFocus(dpy, &fokus, &zurueck);
    freigeben();
    return fokus;
}

/* Gives the window the focus (raising it first when heben is set) and returns the former focus. */
static uintptr_t fokussieren(uintptr_t hwnd, int heben)
{
    Window vorher = 0;
    int zurueck;
    XEvent ev;
    if (anzeige() && hwnd) {
        XGetInputFocus(dpy, &vorher, &zurueck);
        if (heben) {
            memset(&ev, 0, sizeof ev);
            ev.xclient.type = ClientMessage;
            ev.xclient.window = hwnd;
            ev.xclient.message_type = XInternAtom(dpy, "_NET_ACTIVE_WINDOW", False);
            ev.xclient.format = 32;
            ev.xclient.data.l[0] = 2;
            ev.xclient.data.l[1] = CurrentTime;
            XSendEvent(dpy, DefaultRootWindow(dpy), False,
                       SubstructureRedirectMask | SubstructureNotifyMask, &ev);
            XRaiseWindow(dpy, hwnd);
        }
        XSetInputFocus(dpy, hwnd, RevertToParent, CurrentTime);
    }
    freigeben();
    return vorher;
}

int SetForegroundWindow(uintptr_t hwnd)
{
    fokussieren(hwnd, 1);
    return hwnd != 0;
}

uintptr_t SetActiveWindow(uintptr_t hwnd)
{
    return fokussieren(hwnd, 1);
}

uintptr_t SetFocus(uintptr_t hwnd)
{
    return fokussieren(hwnd, 0);
}

static KeySym keysym_von(int vk)
{
    if (vk >= 'A' && vk <= 'Z')
        return XK_a + (vk - 'A');
    if (vk >= '0' && vk <= '9')
        return XK_0 + (vk - '0');
    if (vk >= 0x70 && vk <= 0x7B)                /* F1..F12 */
        return XK_F1 + (vk - 0x70);
    switch (vk) {
    case 0x08: return XK_BackSpace;
    case 0x09: return XK_Tab;
    case 0x0D: return XK_Return;
    case 0x10: return XK_Shift_L;
    case 0x11: return XK_Control_L;
    case 0x12: return XK_Alt_L;
    case 0x1B: return XK_Escape;
    case 0x20: return XK_space;
    case 0x21: return XK_Prior;
    case 0x22: return XK_Next;
    case 0x23: return XK_End;
    case 0x24: return XK_Home;
    case 0x25: return XK_Left;
    case 0x26: return XK_Up;
    case 0x27: return XK_Right;
    case 0x28: return XK_Down;
    }
    return NoSymbol;
}

void keybd_event(int vk, int scan, int flags, int extra)
{
    KeySym sym = keysym_von(vk & 0xFF);
    (void)scan;
    (void)extra;
    if (anzeige() && sym != NoSymbol) {
        KeyCode code = XKeysymToKeycode(dpy, sym);
        if (code)
            XTestFakeKeyEvent(dpy, code, (flags & 0x2) ? False : True, CurrentTime);
    }
    freigeben();
}

void mouse_event(unsigned int flags, int dx, int dy, unsigned int data, int extra)
{
    (void)data;
    (void)extra;
    if (anzeige()) {
        if (flags & 0x0001)
            XTestFakeRelativeMotionEvent(dpy, dx, dy, CurrentTime);
        if (flags & 0x0002)
            XTestFakeButtonEvent(dpy, 1, True, CurrentTime);
        if (flags & 0x0004)
            XTestFakeButtonEvent(dpy, 1, False, CurrentTime);
        if (flags & 0x0008)
            XTestFakeButtonEvent(dpy, 3, True, CurrentTime);
        if (flags & 0x0010)
            XTestFakeButtonEvent(dpy, 3, False, CurrentTime);
    }
    freigeben();
}

int Beep(int frequency, int duration)
{
    fprintf(stderr, "Beep %d Hz %d ms\n", frequency, duration);
    fflush(stderr);
    return 1;
}
