using System;
using valdaNia.Core.Logic;

namespace valdaNia.WinUI.Common
{
    /// <summary>
    /// While it lives, the recorder writes nothing for what the user does in the browser (clicks,
    /// navigations), so work done from the UI stays out of the recording. Dispose puts back the
    /// state it found.
    /// </summary>
    public sealed class SuppressDSRecordingHelper : IDisposable
    {
        private readonly bool wasSuppressed;

        public SuppressDSRecordingHelper()
        {
            wasSuppressed = MacroManager.Instance.Recorder.RecordingSuppressed;
            MacroManager.Instance.Recorder.RecordingSuppressed = true;
        }

        public void Dispose()
        {
            MacroManager.Instance.Recorder.RecordingSuppressed = wasSuppressed;
        }
    }
}
