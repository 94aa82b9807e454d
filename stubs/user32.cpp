/* Stand-in for the Windows window manager (User32.dll) as Program.cs uses it to bring the running
   copy's window forward on a second start. Under Mono there is no Windows window manager to ask,
   so both calls only report that the window was handled. */
#include <stdint.h>

extern "C" {

int32_t ShowWindowAsync(void *hWnd, int32_t nCmdShow)
{
    (void)hWnd;
    (void)nCmdShow;
    return 1;
}

int32_t SetForegroundWindow(void *hWnd)
{
    (void)hWnd;
    return 1;
}

}
