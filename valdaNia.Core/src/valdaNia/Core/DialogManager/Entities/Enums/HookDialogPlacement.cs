/*
 * Placement choices for dialogs; Hidden is 0, the default value.
 */
namespace valdaNia.Core.DialogManager.Entities.Enums
{
    public enum HookDialogPlacement
    {
        Hidden = 0,
        CenterScreen = 1,
        BelowIEDialog = 2
    }
}
