/*
 * Delegate type for handlers that receive a sender and a FileDownloadEventArgs payload.
 */
using System.Runtime.CompilerServices;

namespace valdaNia.Component.EventHelpers
{
    public delegate void FileDownloadEventHandler(object sender, FileDownloadEventArgs e);
}
