namespace valdaNia.Core.Helpers
{
    /// <summary>
    /// Message texts of the download manager.
    /// </summary>
    internal static class StringResources
    {
        /// <summary>No free download slot is left.</summary>
        public const string AllBuffersInUse = "all download buffers are in use";

        /// <summary>{0} the reason, {1} the URL part (WhenDownloadingURL).</summary>
        public const string ConnectionToURLFailed = "Connection failed: {0} {1}";

        /// <summary>URLMon refused the download's status callback.</summary>
        public const string FailedToRegisterStatusCallback = "Failed to register the download status callback.";

        /// <summary>{0} the URL handed to URLMon.</summary>
        public const string StartingURLViaUrlMon = "Starting download of {0} through URLMon";

        /// <summary>{0} the URL being downloaded.</summary>
        public const string WhenDownloadingURL = "when downloading {0}";
    }
}
