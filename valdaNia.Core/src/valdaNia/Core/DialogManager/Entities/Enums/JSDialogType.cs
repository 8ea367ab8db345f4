/*
 * Lists JavaScript dialog kinds with fixed values 0 through 4.
 */
namespace valdaNia.Core.DialogManager.Entities.Enums
{
    public enum JSDialogType
    {
        Alert = 0,
        Confirm = 1,
        Prompt = 2,
        BrowserConfirm = 3,
        ConfirmWithPrevent = 4
    }
}
