/*
 * Declares playback and recording controls; PlayStart takes a path, optionally with an mshtml
 * window, or a relative path with a repeat count.
 */
namespace valdaNia.Core.ComInterop.Interfaces.Internal
{
    public interface IMacroManagerUI
    {
        int PlayStart(string path, mshtml.IHTMLWindow2 alternateTargetWindow);
        int PlayStart(string relativePath, int repeatCount);
        int PlayStart(string path);
        void PlayStop();
        void PlayPauseOrContinue();
        void RecordStart();
        void RecordStop();
    }
}
