/*
 * Stand-in for the Windows user32.dll on the paths that valdaNia.Core's macro playback takes with
 * the stand-in browser (which has no native window). It is not a rebuilt Windows: there is no
 * window, message queue or input here, so each function answers as Windows does when there is
 * none. Mono loads it as libuser32.so for DllImport("user32.dll").
 */

/* No mouse or keyboard input is waiting in the queue. */
int GetInputState(void)
{
    return 0;
}
