/*
 * Enum of download stages; None is zero, so a default-initialized value reads None.
 */
namespace valdaNia.Component
{
    public enum DownloadStatus
    {
        None,
        Starting,
        InProgress,
        Completed
    }
}
