/*
 * Save dialog purposes with fixed values 0 through 3.
 */
namespace valdaNia.Core.DialogManager.Entities.Enums
{
    public enum SaveDialogType
    {
        SaveAs = 0,
        SaveDownload = 1,
        Upload = 2,
        PrintOutput = 3
    }
}
