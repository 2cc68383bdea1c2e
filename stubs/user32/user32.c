/* Stand-in for Windows' user32: the two calls that rootLogic makes. Each prints its arguments. */
#include <stdint.h>
#include <stdio.h>

void *FindWindow(const char *className, const char *windowName)
{
    printf("user32: FindWindow(%s, \"%s\")\n", className ? className : "null", windowName ? windowName : "");
    fflush(stdout);
    return (void *)1;
}

int SetWindowPos(void *hwnd, int32_t hWndInsertAfter, int32_t x, int32_t y, int32_t cx, int32_t cy, int32_t wFlags)
{
    printf("user32: SetWindowPos(hwnd %p, after %d, x %d, y %d, width %d, height %d, flags %d)\n",
        hwnd, hWndInsertAfter, x, y, cx, cy, wFlags);
    fflush(stdout);
    return 1;
}
