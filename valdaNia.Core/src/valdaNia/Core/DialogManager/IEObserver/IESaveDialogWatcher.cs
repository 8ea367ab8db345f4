/*
 * Adapts the base IE dialog watcher to the save-webpage dialog; its only override supplies the
 * title from IEResourceHelper.
 */
using valdaNia.Core.DialogManager.Helpers;
using valdaNia.Core.Logic;

namespace valdaNia.Core.DialogManager.IEObserver
{
    public class IESaveDialogWatcher : BaseIEDialogWatcher
    {
        public IESaveDialogWatcher(MacroManager macroManager) : base(macroManager)
        {
        }

        protected override string GetWindowText()
        {
            return IEResourceHelper.SaveWebpageDialogTitle;
        }
    }
}
