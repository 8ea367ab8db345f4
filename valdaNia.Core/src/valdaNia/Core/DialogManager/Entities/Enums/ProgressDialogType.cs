/*
 * Progress dialog kinds: Save is 0 and Download is 1.
 */
namespace valdaNia.Core.DialogManager.Entities.Enums
{
    public enum ProgressDialogType
    {
        Save = 0,
        Download = 1
    }
}
