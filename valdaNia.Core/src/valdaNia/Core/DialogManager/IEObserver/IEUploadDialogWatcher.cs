/*
 * Adapts the base IE dialog watcher to the upload dialog; its only override supplies the title
 * from IEResourceHelper.
 */
using valdaNia.Core.DialogManager.Helpers;
using valdaNia.Core.Logic;

namespace valdaNia.Core.DialogManager.IEObserver
{
    public class IEUploadDialogWatcher : BaseIEDialogWatcher
    {
        public IEUploadDialogWatcher(MacroManager macroManager) : base(macroManager)
        {
        }

        protected override string GetWindowText()
        {
            return IEResourceHelper.UploadDialogTitle;
        }
    }
}
