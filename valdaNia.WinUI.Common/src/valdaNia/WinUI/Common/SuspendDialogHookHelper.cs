using System;
using valdaNia.Core.Logic;

namespace valdaNia.WinUI.Common
{
    /// <summary>
    /// While it lives, the dialog hook leaves dialogs alone, so a dialog the user opens from the UI
    /// (a file dialog, for example) is neither handled nor recorded. Dispose puts back the state it
    /// found.
    /// </summary>
    public sealed class SuspendDialogHookHelper : IDisposable
    {
        private readonly bool wasSuspended;

        public SuspendDialogHookHelper()
        {
            wasSuspended = MacroManager.Instance.DialogHook.IsSuspended;
            MacroManager.Instance.DialogHook.IsSuspended = true;
        }

        public void Dispose()
        {
            MacroManager.Instance.DialogHook.IsSuspended = wasSuspended;
        }
    }
}
