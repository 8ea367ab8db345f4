using valdaNia.Core.DialogManager.Entities.Enums;

namespace valdaNia.Core.DialogManager.Logic
{
    /// <summary>
    /// Carries the same data as the show event: dialog type, sub-type and parameters.
    /// </summary>
    public class DialogClosedEventArgs : DialogShowEventArgs
    {
        public DialogClosedEventArgs(DialogType dialogType, int dialogSubType, object parameters) 
            : base(dialogType, dialogSubType, parameters)
        {
        }
    }
}
