/*
 * Declares delegate types for GUI display, top-most state, resizing, status changes, tray commands
 * and tab operations, each taking a sender object and a dedicated event-args type. The tab open,
 * close and close-others handlers share the one TabEventArgs type.
 */
namespace valdaNia.Core.Logic
{
    public delegate void ShowGuiEventHandler(object sender, ShowGuiEventArgs e);
    public delegate void TopMostEventHandler(object sender, TopMostEventArgs e);
    public delegate void ResizeEventHandler(object sender, ResizeEventArgs e);
    public delegate void StatusChangedEventHandler(object sender, StatusChangedEventArgs e);
    public delegate void TrayCmdEventHandler(object sender, TrayCmdEventArgs e);
    public delegate void TabOpenEventHandler(object sender, TabEventArgs e);
    public delegate void TabCloseEventHandler(object sender, TabEventArgs e);
    public delegate void TabCloseOthersEventHandler(object sender, TabEventArgs e);
    public delegate void TabSwitchEventHandler(object sender, TabSwitchEventArgs e);
    public delegate void TabGetNumberEventHandler(object sender, TabGetNumberEventArgs e);
    public delegate void ShowDialogsAsTabsEventHandler(object sender, ShowDialogsAsTabsEventArgs e);
}
