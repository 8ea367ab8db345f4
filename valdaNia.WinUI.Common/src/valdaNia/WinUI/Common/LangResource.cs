namespace valdaNia.WinUI.Common
{
    /// <summary>
    /// Messages this assembly reports to the user and the log.
    /// </summary>
    internal static class LangResource
    {
        internal const string CONS_E_CONNECTOR_STARTUP_FAILURE = "The scripting connector could not be started.";
    }
}
