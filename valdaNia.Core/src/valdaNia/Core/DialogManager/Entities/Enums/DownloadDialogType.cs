/*
 * Lists download dialog variants with fixed values 0 through 4.
 */
namespace valdaNia.Core.DialogManager.Entities.Enums
{
    public enum DownloadDialogType
    {
        BeforeDownload = 0,
        DownloadProgress = 1,
        AfterDownload = 2,
        DownloadNotificationBar = 3,
        BeforeDownloadAero = 4
    }
}
