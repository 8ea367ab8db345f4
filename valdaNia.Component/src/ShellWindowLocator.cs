using System;
using System.Runtime.InteropServices;

/// <summary>
/// Finds the browser's accessibility tree. The main and alternate frames and the address bar are
/// reached by fixed child index paths.
/// </summary>
internal sealed class ShellWindowLocator : AccessibleNode
{
    private IntPtr _shellWindowHandle = IntPtr.Zero;

    public ShellWindowLocator(WindowWrapper window)
    {
        // Throws if the named child window is not a live window. Otherwise binds this node to that
        // window's accessible object.
        IntPtr handle = window.FindChildWindow(IntPtr.Zero, StringTable.Get(-1313128282), null);
        if (!NativeMethods.IsWindow(handle))
        {
            throw new ArgumentException(StringTable.Get(-1313128267), StringTable.Get(-1313128347));
        }
        int result = GetAccessibleFromWindow(handle, AccessibleObjectId.Window, ref Accessible);
        Marshal.ThrowExceptionForHR(result);
    }

    public IntPtr GetWindowHandle()
    {
        if (_shellWindowHandle == IntPtr.Zero)
        {
            // The enumeration stops at the first match. If nothing matches, the handle stays zero
            // and the next call enumerates again.
            NativeMethods.EnumWindows(new NativeMethods.EnumWindowsProc(this.EnumWindowCallback), IntPtr.Zero);
        }
        return _shellWindowHandle;
    }

    public AccessibleNode GetMainFrame()
    {
        // Uses path 3,1 when it has exactly one child, otherwise falls back to 3,2.
        AccessibleNode frame = FindByPath(new[] { 3, 1 });
        if (frame.GetChildCount() != 1)
        {
            frame = FindByPath(new[] { 3, 2 });
        }
        return frame;
    }

    public AccessibleNode GetAlternateFrame()
    {
        AccessibleNode frame = FindByPath(new[] { 3, 2 });
        // Steps to 3,3 when 3,2 was already taken as the main frame, so the two frames always
        // differ.
        if (frame.Equals(GetMainFrame()))
        {
            frame = FindByPath(new[] { 3, 3 });
        }
        return frame;
    }

    public string GetUrl()
    {
        if (GetWindowHandle() == IntPtr.Zero)
        {
            return string.Empty;
        }
        AccessibleNode root = new AccessibleNode(GetWindowHandle());
        AccessibleNode addressBar = root.FindByPath(new[] { 3, 0, 3 });
        AccessibleNode addressNode = addressBar.FindByPath(new[] { 4 });
        // Falls back to child 3 when child 4 has no children. Note the child count is read before
        // the null check.
        if (addressNode.GetChildCount() == 0)
        {
            addressNode = addressBar.FindByPath(new[] { 3 });
        }
        if (addressNode == null)
        {
            return string.Empty;
        }
        return addressNode.GetName();
    }

    private bool EnumWindowCallback(IntPtr hwnd, IntPtr lParam)
    {
        WindowWrapper window = new WindowWrapper(hwnd);
        uint windowProcessId;
        NativeMethods.GetWindowThreadProcessId(hwnd, out windowProcessId);
        uint browserProcessId;
        // A match needs the same class name and module, and the same process as the browser
        // window.
        NativeMethods.GetWindowThreadProcessId(MacroHost.GetInstance().GetBrowserHandle(), out browserProcessId);
        bool found = window.GetClassName() == StringTable.Get(-1313128006)
                     && window.GetModuleName().Equals(SystemFileLocator.GetFileVersionString(), StringComparison.CurrentCulture)
                     && windowProcessId == browserProcessId;
        if (found)
        {
            _shellWindowHandle = hwnd;
        }
        // Returning false tells EnumWindows to stop enumerating.
        return !found;
    }
}
