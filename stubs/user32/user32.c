/*
 * Stand-in for Windows' user32.dll, built as libuser32.so beside the two programs, where Mono's
 * DllImport finds it for "user32.dll" and "user32". It holds only the functions that
 * BrowseSafetly.exe and Update.exe call and does their work on the X display: an HWND is an X
 * window id. Each calling thread gets its own X connection, closed when the thread ends.
 * A message other than WM_CLOSE travels as a client message of type USER32_MESSAGE, with the
 * message, wParam, lParam, the window to answer to and a serial in its five longs; the receiver
 * answers with the same type and serial (the Internet Options stand-in does).
 */
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define WM_CLOSE 0x0010
#define SWP_SHOWWINDOW 0x0040

typedef intptr_t HWND;
typedef int (*EnumCallback)(HWND hwnd, int lParam);

struct connection
{
	Display *display;
	Window answers;	/* where receivers send their answers */
	long serial;
	int failed;	/* set by an X error on this connection */
};

static pthread_key_t connectionKey;
static pthread_once_t connectionOnce = PTHREAD_ONCE_INIT;
static XErrorHandler previousHandler;

/* An error on one of these connections, such as a window that is already gone, only marks the
   call as failed; errors on other connections go on to the handler that was there before. */
static int onError(Display *display, XErrorEvent *error)
{
	struct connection *c = pthread_getspecific(connectionKey);
	if(c != NULL && c->display == display)
	{
		c->failed = 1;
		return 0;
	}
	return previousHandler(display, error);
}

static void closeConnection(void *value)
{
	struct connection *c = value;
	XCloseDisplay(c->display);
	free(c);
}

static void initialize(void)
{
	pthread_key_create(&connectionKey, closeConnection);
	previousHandler = XSetErrorHandler(onError);
}

static struct connection *connection(void)
{
	pthread_once(&connectionOnce, initialize);
	struct connection *c = pthread_getspecific(connectionKey);
	if(c == NULL)
	{
		c = calloc(1, sizeof *c);
		c->display = XOpenDisplay(NULL);
		c->answers = XCreateWindow(c->display, DefaultRootWindow(c->display), 0, 0, 1, 1, 0,
			0, InputOnly, CopyFromParent, 0, NULL);
		pthread_setspecific(connectionKey, c);
	}
	c->failed = 0;
	return c;
}

/* Copies the class part of WM_CLASS (or WM_NAME) of window into text, cut to size; "" where the
   window has none. Returns the length. */
static int readText(Display *display, Window window, int className, char *text, int size)
{
	char *value = NULL;
	XClassHint hint = { NULL, NULL };
	if(className)
	{
		if(XGetClassHint(display, window, &hint))
			value = hint.res_class;
	}
	else
		XFetchName(display, window, &value);
	text[0] = '\0';
	if(value != NULL && size > 0)
	{
		strncat(text, value, size - 1);
		XFree(value);
	}
	if(hint.res_name != NULL)
		XFree(hint.res_name);
	return strlen(text);
}

/* The top-level window (a child of the root) that holds window, or 0 where it does not exist. */
static Window topLevel(Display *display, Window window)
{
	Window root, parent, *children;
	unsigned int count;
	while(XQueryTree(display, window, &root, &parent, &children, &count))
	{
		if(children != NULL)
			XFree(children);
		if(parent == root)
			return window;
		window = parent;
	}
	return 0;
}

HWND FindWindow(const char *className, const char *windowName)
{
	Display *display = connection()->display;
	char text[256];
	Window root, parent, *children;
	unsigned int count;
	HWND found = 0;
	if(!XQueryTree(display, DefaultRootWindow(display), &root, &parent, &children, &count))
		return 0;
	/* The children come bottom first: the search goes from the top of the stack down. */
	for(unsigned int i = count; i > 0 && found == 0; i--)
	{
		if(className != NULL && (readText(display, children[i - 1], 1, text, sizeof text),
			strcmp(text, className) != 0))
			continue;
		if(windowName != NULL && (readText(display, children[i - 1], 0, text, sizeof text),
			strcmp(text, windowName) != 0))
			continue;
		found = children[i - 1];
	}
	if(children != NULL)
		XFree(children);
	return found;
}

/* Adds every window below window to the list, each before its own children. */
static void collect(Display *display, Window window, Window **list, unsigned int *count)
{
	Window root, parent, *children;
	unsigned int n;
	if(!XQueryTree(display, window, &root, &parent, &children, &n))
		return;
	for(unsigned int i = 0; i < n; i++)
	{
		*list = realloc(*list, (*count + 1) * sizeof **list);
		(*list)[(*count)++] = children[i];
		collect(display, children[i], list, count);
	}
	if(children != NULL)
		XFree(children);
}

int EnumChildWindows(HWND parent, EnumCallback callback, int lParam)
{
	Window *list = NULL;
	unsigned int count = 0;
	collect(connection()->display, parent, &list, &count);
	for(unsigned int i = 0; i < count && callback(list[i], lParam); i++)
		;
	free(list);
	return 1;
}

int GetClassName(HWND hWnd, char *text, int size)
{
	return readText(connection()->display, hWnd, 1, text, size);
}

int GetWindowText(HWND hWnd, char *text, int size)
{
	return readText(connection()->display, hWnd, 0, text, size);
}

int ShowWindow(HWND hWnd, int command)
{
	Display *display = connection()->display;
	XWindowAttributes attributes;
	if(!XGetWindowAttributes(display, hWnd, &attributes))
		return 0;
	if(command == 0)
		XUnmapWindow(display, hWnd);
	else
		XMapWindow(display, hWnd);
	XSync(display, False);
	return attributes.map_state != IsUnmapped;
}

int SetWindowPos(HWND hWnd, HWND hWndInsertAfter, int x, int y, int cx, int cy, unsigned int flags)
{
	struct connection *c = connection();
	Window window = topLevel(c->display, hWnd);
	XWindowChanges changes;
	unsigned int mask = CWX | CWY | CWWidth | CWHeight | CWStackMode;
	if(window == 0)
		return 0;
	changes.x = x;
	changes.y = y;
	changes.width = cx;
	changes.height = cy;
	changes.stack_mode = Above;
	if(hWndInsertAfter != 0 && (changes.sibling = topLevel(c->display, hWndInsertAfter)) != 0)
	{
		changes.stack_mode = Below;
		mask |= CWSibling;
	}
	XConfigureWindow(c->display, window, mask, &changes);
	if(flags & SWP_SHOWWINDOW)
		XMapWindow(c->display, window);
	XSync(c->display, False);
	return !c->failed;
}

/* Sends the message and waits until the window has answered it or is gone. WM_CLOSE goes as the
   close request of X's window managers, which Mono's forms honour, and is done once the window
   is gone. */
int SendMessage(HWND hWnd, unsigned int message, int wParam, int lParam)
{
	struct connection *c;
	XEvent event;
	int result = 0;
	if(hWnd == 0)
		return 0;
	c = connection();
	XSelectInput(c->display, hWnd, StructureNotifyMask);
	XSync(c->display, False);
	if(c->failed)
		return 0;
	memset(&event, 0, sizeof event);
	event.xclient.type = ClientMessage;
	event.xclient.window = hWnd;
	event.xclient.format = 32;
	if(message == WM_CLOSE)
	{
		event.xclient.message_type = XInternAtom(c->display, "WM_PROTOCOLS", False);
		event.xclient.data.l[0] = XInternAtom(c->display, "WM_DELETE_WINDOW", False);
		event.xclient.data.l[1] = CurrentTime;
	}
	else
	{
		event.xclient.message_type = XInternAtom(c->display, "USER32_MESSAGE", False);
		event.xclient.data.l[0] = message;
		event.xclient.data.l[1] = wParam;
		event.xclient.data.l[2] = lParam;
		event.xclient.data.l[3] = c->answers;
		event.xclient.data.l[4] = ++c->serial;
	}
	XSendEvent(c->display, hWnd, False, NoEventMask, &event);
	for(;;)
	{
		XNextEvent(c->display, &event);
		if(event.type == DestroyNotify && event.xdestroywindow.window == (Window)hWnd)
			return result;
		if(event.type == ClientMessage && event.xclient.window == c->answers &&
			message != WM_CLOSE && event.xclient.data.l[4] == c->serial)
			break;
	}
	result = event.xclient.data.l[0];
	XSelectInput(c->display, hWnd, NoEventMask);
	XSync(c->display, False);
	return result;
}
