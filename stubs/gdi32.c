/* Stand-in for gdi32.dll on Linux under Mono: only SetPixelV, which the program calls. There is
   no device context behind the handle here, so nothing is drawn. */
#include <stdint.h>

void SetPixelV(intptr_t deviceContext, int x, int y, int color)
{
}
