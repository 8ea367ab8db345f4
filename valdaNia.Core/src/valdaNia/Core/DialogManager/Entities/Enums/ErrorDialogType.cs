/*
 * Lists error dialog styles; Unknown is 0, the default of an unset value.
 */
namespace valdaNia.Core.DialogManager.Entities.Enums
{
    public enum ErrorDialogType
    {
        Unknown = 0,
        Win32Style = 1,
        IEStyle = 2,
        SimpleError = 3,
        SaveError = 4,
        ProgressError = 5,
        DownloadError = 6
    }
}
