/* Stand-in for Kernel32.dll on Linux under Mono: only GetLongPathName, which the program calls.
   There are no short 8.3 names here, so the long path is the path itself. */
#include <string.h>

int GetLongPathName(const char *path, char *buffer, int capacity)
{
	int length = (int)strlen(path);
	if (length >= capacity)
		return length + 1;
	memcpy(buffer, path, length + 1);
	return length;
}
