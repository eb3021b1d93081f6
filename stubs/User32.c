/* Stand-in for User32.dll, the Windows window manager, on Linux under Mono: only the functions
   that the program's DllImports call. No other program's window can be reached on this host. */
#include <stdint.h>
#include <ctype.h>

/* The same number for the same name in any process (names compare without case, as on Windows),
   in the range 0xC000-0xFFFF of registered messages. */
int RegisterWindowMessage(const char *name)
{
	uint32_t hash = 2166136261u;
	for (; *name; name++)
		hash = (hash ^ (unsigned char)tolower((unsigned char)*name)) * 16777619u;
	return 0xC000 + (int)(hash % 0x4000);
}

intptr_t SendMessage(intptr_t window, int message, intptr_t wParam, intptr_t lParam)
{
	return 0;
}

void PostMessage(intptr_t window, int message, intptr_t wParam, intptr_t lParam)
{
}

intptr_t FindWindow(const char *className, const char *caption)
{
	return 0;
}

int IsIconic(intptr_t window)
{
	return 0;
}

void SetForegroundWindow(intptr_t window)
{
}

void ShowWindow(intptr_t window, int command)
{
}
