/// <summary>
/// The message and window properties BrowserLauncher uses to mark the browser window it launched
/// or attached: the sidebar's hook window and the status the sidebar reports to the browser side.
/// </summary>
internal static class Constants
{
	public const uint WM_CLOSE = 0x0010;

	public const string PROP_HOOK = "valdaNia.Sidebar.Hook";

	public const string PROP_STATUS = "valdaNia.Sidebar.Status";

	public const int PST_OPENED = 1;

	public const int PST_REQUEST_CLOSE = 2;
}
