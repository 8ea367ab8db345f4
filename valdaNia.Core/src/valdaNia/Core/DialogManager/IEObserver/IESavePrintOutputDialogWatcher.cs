/*
 * Adapts the base IE dialog watcher to the save-print-output dialog, supplying its caption and
 * clearing the base IsSameProcess flag in the constructor.
 */
using valdaNia.Core.DialogManager.Helpers;
using valdaNia.Core.Logic;

namespace valdaNia.Core.DialogManager.IEObserver
{
    public class IESavePrintOutputDialogWatcher : BaseIEDialogWatcher
    {
        public IESavePrintOutputDialogWatcher(MacroManager macroManager) : base(macroManager)
        {
            IsSameProcess = false;
        }

        protected override string GetWindowText()
        {
            return IEResourceHelper.SavePrintOutputAsCaption;
        }
    }
}
