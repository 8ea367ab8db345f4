/*
 * Adapts the base IE dialog watcher to the print dialog; its only override supplies the caption
 * from IEResourceHelper.
 */
using valdaNia.Core.DialogManager.Helpers;
using valdaNia.Core.Logic;

namespace valdaNia.Core.DialogManager.IEObserver
{
    public class IEPrintDialogWatcher : BaseIEDialogWatcher
    {
        public IEPrintDialogWatcher(MacroManager macroManager) : base(macroManager)
        {
        }

        protected override string GetWindowText()
        {
            return IEResourceHelper.PrintDialogCaption;
        }
    }
}
