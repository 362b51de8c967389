/*
 * Stand-in for Windows' Internet Options dialog, built as the executable inetcpl.cpl that
 * BrowseSafetly.exe starts from PATH. It opens the top-level window "Internet Properties" (class
 * #32770) with the children that the program looks for: a Button "&Apply", a SysTabControl32
 * with no title and a Button "&Custom Level...". A click on Custom Level opens "Security
 * Settings" (#32770) with a Button "OK" and, as a modal dialog does, is answered only after
 * Security Settings has closed; a click on OK is answered, then Security Settings closes. A close
 * request to Security Settings closes it; one to Internet Properties ends the program, but is
 * ignored while Security Settings is open, as its owner is disabled under a modal dialog.
 * Messages come and are answered as the user32 stand-in (stubs/user32) sends them.
 */
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <unistd.h>

#define WM_LBUTTONDOWN 0x0201
#define WM_LBUTTONUP 0x0202

static Display *display;
static Atom message;
static Window customLevel, securitySettings, ok;
static long waitingAnswers, waitingSerial;	/* the click on Custom Level, answered at the close */

static Window makeWindow(Window parent, const char *className, const char *title, int x, int y,
	int width, int height)
{
	Window window = XCreateSimpleWindow(display, parent, x, y, width, height, 1,
		BlackPixel(display, 0), WhitePixel(display, 0));
	XClassHint hint = { (char *)className, (char *)className };
	XSetClassHint(display, window, &hint);
	XStoreName(display, window, title);
	return window;
}

static Window makeDialog(const char *title)
{
	Atom deleteWindow = XInternAtom(display, "WM_DELETE_WINDOW", False);
	Window dialog = makeWindow(DefaultRootWindow(display), "#32770", title, 100, 100, 400, 300);
	XSetWMProtocols(display, dialog, &deleteWindow, 1);
	return dialog;
}

static void answer(long answers, long serial)
{
	XEvent event = { 0 };
	event.xclient.type = ClientMessage;
	event.xclient.window = answers;
	event.xclient.message_type = message;
	event.xclient.format = 32;
	event.xclient.data.l[4] = serial;
	XSendEvent(display, answers, False, NoEventMask, &event);
	XFlush(display);
}

static void closeSecuritySettings(void)
{
	XDestroyWindow(display, securitySettings);
	securitySettings = 0;
	if(waitingAnswers != 0)
		answer(waitingAnswers, waitingSerial);
	waitingAnswers = 0;
}

int main(void)
{
	Window internetProperties, pressed = 0;
	XEvent event;
	display = XOpenDisplay(NULL);
	if(display == NULL)
		return 1;
	message = XInternAtom(display, "USER32_MESSAGE", False);
	internetProperties = makeDialog("Internet Properties");
	makeWindow(internetProperties, "Button", "&Apply", 310, 260, 80, 25);
	makeWindow(internetProperties, "SysTabControl32", "", 10, 10, 380, 240);
	customLevel = makeWindow(internetProperties, "Button", "&Custom Level...", 20, 200, 120, 25);
	XMapSubwindows(display, internetProperties);
	XMapWindow(display, internetProperties);
	XFlush(display);
	for(;;)
	{
		XNextEvent(display, &event);
		if(event.type != ClientMessage)
			continue;
		if(event.xclient.message_type != message)
		{
			/* A close request (WM_PROTOCOLS with WM_DELETE_WINDOW), the only other kind. */
			if(event.xclient.window == internetProperties && securitySettings == 0)
				break;
			if(event.xclient.window == securitySettings)
				closeSecuritySettings();
			continue;
		}
		Window window = event.xclient.window;
		long sent = event.xclient.data.l[0];
		int click = sent == WM_LBUTTONUP && pressed == window;
		if(sent == WM_LBUTTONDOWN || sent == WM_LBUTTONUP)
			pressed = sent == WM_LBUTTONDOWN ? window : 0;
		if(click && window == customLevel && securitySettings == 0)
		{
			securitySettings = makeDialog("Security Settings");
			ok = makeWindow(securitySettings, "Button", "OK", 230, 260, 75, 25);
			XMapSubwindows(display, securitySettings);
			XMapWindow(display, securitySettings);
			waitingAnswers = event.xclient.data.l[3];
			waitingSerial = event.xclient.data.l[4];
			XFlush(display);
			continue;
		}
		answer(event.xclient.data.l[3], event.xclient.data.l[4]);
		if(click && window == ok && securitySettings != 0)
		{
			/* A dialog closes a moment after its OK click is answered, so the one who
			   clicked OK is done before the click on Custom Level returns. */
			usleep(200000);
			closeSecuritySettings();
		}
	}
	XCloseDisplay(display);
	return 0;
}
