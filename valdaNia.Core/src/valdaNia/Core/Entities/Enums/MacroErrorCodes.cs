namespace valdaNia.Core.Entities.Enums
{
    /// <summary>
    /// The public return codes of playback. Success is 1, failures are negative; the values
    /// match the plain numbers the player itself reports for the same failures (-1100 for a
    /// macro that cannot be loaded, -1200 for a bad parameter, -1500 for an unsupported command,
    /// -1810 for an image recognition failure, -1310 for an element that cannot be saved).
    /// </summary>
    public enum MacroErrorCodes
    {
        Ok = 1,
        Unspecified = -1000,
        Aborted = -101,
        BrowserClosed = -102,
        BrowserCrashed = -103,
        LoadFailed = -1100,
        BadParameter = -1200,
        DownloadFailed = -1250,
        FileDoesNotExist = -1260,
        FileAccessDenied = -1270,
        InvalidFileName = -1280,
        CannotSaveElementScreenshot = -1310,
        EvalError = -1340,
        PageTimeout = -1350,
        MacroTimeout = -1360,
        CommandNotSupported = -1500,
        ImageNotFound = -1800,
        ImageRecognitionInternalError = -1810
    }
}
