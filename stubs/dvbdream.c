/*
 * Stand-in for DVB Dream, the DVB viewer that TTRemoteTray drives, which runs only on Windows.
 * Built as dvbdream.exe (the process name TTRemoteTray looks for). It opens a window titled
 * "DVB Dream v1.0 (Stand-in)" and prints a line on standard output for
 *   each message from the Windows desktop stand-in's SendMessage (ClientMessage _WIN32_MESSAGE):
 *       message 0x543 wparam 0 lparam 12
 *   each key pressed in it:        key F5 modifiers Control
 *   each mouse click in it:        click button 1 at 40 30
 * On message 0x10 (WM_CLOSE), and when its window is closed, it prints that and exits.
 */
#include <stdio.h>
#include <string.h>
#include <unistd.h>
#include <X11/Xatom.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>

int main(void)
{
    const char *titel = "DVB Dream v1.0 (Stand-in)";
    Display *dpy = XOpenDisplay(NULL);
    Window w;
    Atom nachricht, schliessen;
    long pid = getpid();
    XWMHints hints;
    XEvent ev;

    if (!dpy) {
        fprintf(stderr, "dvbdream: no X display\n");
        return 1;
    }
    setvbuf(stdout, NULL, _IOLBF, 0);
    w = XCreateSimpleWindow(dpy, DefaultRootWindow(dpy), 100, 100, 320, 240, 0, 0,
                            BlackPixel(dpy, DefaultScreen(dpy)));
    XStoreName(dpy, w, titel);
    XChangeProperty(dpy, w, XInternAtom(dpy, "_NET_WM_NAME", False),
                    XInternAtom(dpy, "UTF8_STRING", False), 8, PropModeReplace,
                    (const unsigned char *)titel, (int)strlen(titel));
    XChangeProperty(dpy, w, XInternAtom(dpy, "_NET_WM_PID", False), XA_CARDINAL, 32,
                    PropModeReplace, (unsigned char *)&pid, 1);
    hints.flags = InputHint;
    hints.input = True;
    XSetWMHints(dpy, w, &hints);
    schliessen = XInternAtom(dpy, "WM_DELETE_WINDOW", False);
    XSetWMProtocols(dpy, w, &schliessen, 1);
    nachricht = XInternAtom(dpy, "_WIN32_MESSAGE", False);
    XSelectInput(dpy, w, KeyPressMask | ButtonPressMask);
    XMapRaised(dpy, w);
    XFlush(dpy);

    for (;;) {
        XNextEvent(dpy, &ev);
        if (ev.type == ClientMessage && ev.xclient.message_type == nachricht) {
            printf("message 0x%lx wparam %ld lparam %ld\n", ev.xclient.data.l[0],
                   ev.xclient.data.l[1], ev.xclient.data.l[2]);
            if (ev.xclient.data.l[0] == 0x10) {
                printf("WM_CLOSE\n");
                break;
            }
        } else if (ev.type == ClientMessage && (Atom)ev.xclient.data.l[0] == schliessen) {
            printf("WM_CLOSE\n");
            break;
        } else if (ev.type == KeyPress) {
            unsigned int s = ev.xkey.state;
            KeySym sym = XLookupKeysym(&ev.xkey, 0);
            const char *name = XKeysymToString(sym);
            char mods[64] = "";
            if (s & ControlMask)
                strcat(mods, "+Control");
            if (s & ShiftMask)
                strcat(mods, "+Shift");
            if (s & Mod1Mask)
                strcat(mods, "+Alt");
            printf("key %s modifiers %s\n", name ? name : "?", mods[0] ? mods + 1 : "None");
        } else if (ev.type == ButtonPress) {
            printf("click button %u at %d %d\n", ev.xbutton.button, ev.xbutton.x, ev.xbutton.y);
        }
    }
    XCloseDisplay(dpy);
    return 0;
}
