/*
 * Stand-in for the vendor's native imsys.dll, the system-wide window hook that tells
 * valdaNia.Core's DialogHook about browser dialogs as they open (InSys installs it with a
 * callback object, UnSys removes it). It is not a rebuilt hook: there are no Windows dialogs
 * here to watch, so installing and removing it do nothing and no dialog is ever reported.
 * Mono loads it as libimsys.so for DllImport("imsys.dll"); playback installs the hook on start.
 */

/* Installs the hook for the given process; nothing to hook here. Returns 0 like a hook call
 * that succeeded with nothing to report. */
int InSys(void *callback, const char *key, int processId, const char *reserved)
{
    return 0;
}

/* Removes the hook. */
void UnSys(void)
{
}
