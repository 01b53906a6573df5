/*
 * Stand-in for the two User32 functions that LftRgtStunt imports (FindWindow, SendMessage).
 * The window they talk to, titled "LedSign", belongs to the LED sign editor, a host program
 * that is not here; on this machine windows live on an X display, so FindWindow looks there.
 * Mono maps User32.dll to this library through LedSign.dll.config.
 */
#include <stdio.h>
#include <string.h>
#include <X11/Xlib.h>

/* Returns the id of a top-level window of the current X display whose title is
   strWindowName, or 0 when there is none or no display. The class name is not used. */
int FindWindow(const char *strClassName, const char *strWindowName)
{
	Display *display = XOpenDisplay(NULL);
	Window root, parent, *children = NULL;
	unsigned int count = 0, i;
	int hWnd = 0;

	if (display == NULL || strWindowName == NULL)
	{
		if (display != NULL)
			XCloseDisplay(display);
		return 0;
	}
	if (XQueryTree(display, DefaultRootWindow(display), &root, &parent, &children, &count))
	{
		for (i = 0; i < count && hWnd == 0; i++)
		{
			char *name = NULL;
			if (XFetchName(display, children[i], &name) && name != NULL)
			{
				if (strcmp(name, strWindowName) == 0)
					hWnd = (int)children[i];
				XFree(name);
			}
		}
		if (children != NULL)
			XFree(children);
	}
	XCloseDisplay(display);
	return hWnd;
}

/* The host's window is not here to act on the message: it is written to standard error. */
int SendMessage(int hWnd, int Msg, int wParam, void *lParam)
{
	fprintf(stderr, "SendMessage hWnd=0x%X Msg=0x%X wParam=%d\n", hWnd, Msg, wParam);
	fflush(stderr);
	return 0;
}
