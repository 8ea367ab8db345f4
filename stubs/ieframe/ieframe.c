/*
 * Stand-in for the Windows ieframe.dll on the path the in-browser sidebar's start takes. It is not a
 * rebuilt browser: no browser process runs here, so the process asking is never a protected-mode
 * browser process. Mono loads it as libieframe.so for DllImport("ieframe.dll").
 */

/* S_OK, and the answer "not a protected-mode process". */
int IEIsProtectedModeProcess(int *pbResult)
{
    *pbResult = 0;
    return 0;
}
