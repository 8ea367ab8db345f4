namespace valdaNiaEditor
{
    /// <summary>
    /// This enum is used to determine the current browser.
    /// </summary>
    public enum BrowserType
    {
        /// <summary>
        /// The stand-alone browser without valdaNia installed.
        /// </summary>
        None,
        /// <summary>
        /// Combined/Embedded browser
        /// </summary>
        Iim,
        /// <summary>
        /// Internet Explorer plug-in
        /// </summary>
        IePlugin,
        /// <summary>
        /// valdaNia sidebar for Internet Explorer.
        /// </summary>
        IeSidebar,
        /// <summary>
        /// valdaNia Firefox plug-in.
        /// </summary>
        Firefox,
        /// <summary>
        /// valdaNia Chrome plug-in.
        /// </summary>
        Chrome
    }
}
