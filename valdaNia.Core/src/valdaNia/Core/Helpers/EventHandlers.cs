using System;
using mshtml;

namespace valdaNia.Core.Helpers
{
    /// <summary>
    /// A DOM event caught by HtmlEventProxy: sender is the element or document, e the event object.
    /// </summary>
    public delegate void HtmlEventHandler(object sender, IHTMLEventObj2 e);

    /// <summary>
    /// Progress of the downloads: bytes so far and the total size.
    /// </summary>
    public delegate void DownloadProgressEventHandler(object sender, DownloadProgressEventArgs e);

    /// <summary>
    /// One download finished, was cancelled or timed out.
    /// </summary>
    public delegate void DownloadCompleteEventHandler(object sender, DownloadEventArgs e);

    /// <summary>
    /// The first of a batch of downloads is starting.
    /// </summary>
    public delegate void StartingDownloadsEventHandler(object sender, EventArgs e);

    /// <summary>
    /// The last running download of a batch has finished.
    /// </summary>
    public delegate void FinishedDownloadsEventHandler(object sender, EventArgs e);
}
