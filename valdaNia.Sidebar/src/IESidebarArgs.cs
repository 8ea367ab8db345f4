using valdaNia.Core.Helpers;

/// <summary>
/// The switch the scripting interface DLL adds when the sidebar is to attach to an open IE window
/// instead of launching one; SidebarHost reads it as a hexadecimal window handle.
/// </summary>
public class IESidebarArgs
{
	[CommandLineSwitch("ieFrameHwnd", "HWND of IE window that valdaNia.Sidebar should attach to")]
	public string IEFrameHwnd { get; set; } = string.Empty;
}
