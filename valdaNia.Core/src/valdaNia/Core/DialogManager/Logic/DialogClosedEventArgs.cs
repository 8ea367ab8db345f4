using valdaNia.Core.DialogManager.Entities.Enums;

namespace valdaNia.Core.DialogManager.Logic
{
    /// <summary>
    /// Carries the same data as the show event: hook, handler, dialog type, sub-type and parameters.
    /// </summary>
    public class DialogClosedEventArgs : DialogShowEventArgs
    {
        public DialogClosedEventArgs(DialogHook dialogHook, BaseDialogHandler dialogHandler, DialogType dialogType, int dialogSubType, object parameters) 
            : base(dialogHook, dialogHandler, dialogType, dialogSubType, parameters)
        {
        }
    }
}
