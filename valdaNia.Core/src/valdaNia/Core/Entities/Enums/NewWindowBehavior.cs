namespace valdaNia.Core.Entities.Enums
{
    /// <summary>
    /// SET !PERM_NEW_WINDOW_BEHAVIOR: where a page that opens a new window is shown.
    /// </summary>
    public enum NewWindowBehavior
    {
        Tabs,
        TabsConnected,
        TabsDisconnected,
        Popups
    }
}
