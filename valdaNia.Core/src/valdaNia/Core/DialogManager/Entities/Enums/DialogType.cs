/*
 * Lists the dialog categories with explicit values 0 through 9, so the numbers stay fixed if
 * entries are reordered.
 */
namespace valdaNia.Core.DialogManager.Entities.Enums
{
    public enum DialogType
    {
        Save = 0,
        Print = 1,
        Download = 2,
        Login = 3,
        JavaScript = 4,
        Security = 5,
        Certificate = 6,
        Error = 7,
        WebPage = 8,
        Progress = 9
    }
}
