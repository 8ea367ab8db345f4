/*
 * Login dialog styles start at 1, so the default value 0 names no member.
 */
namespace valdaNia.Core.DialogManager.Entities.Enums
{
    public enum LoginDialogType
    {
        ComboStyle = 1,
        Win7Style = 2,
        Win7Retry = 3
    }
}
