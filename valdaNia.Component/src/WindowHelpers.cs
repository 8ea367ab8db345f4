/*
 * Provides Win32 window helpers used by the forms and the browser host. They bring a window to the
 * foreground, place a form beside its owner, measure wrapped label text, set bounds and z-order,
 * and read a window's placement state and rectangle.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using valdaNia.Core.WinAPI.Constants;
using valdaNia.Core.WinAPI.Structs;
using valdaNia.Core.WinApi.Declarations;

internal sealed class WindowHelpers
{
    private const uint SPI_GETFOREGROUNDLOCKTIMEOUT = 0x2000;
    private const uint SPI_SETFOREGROUNDLOCKTIMEOUT = 0x2001;
    private const uint SPIF_SENDCHANGE = 2;

    /// <summary>
    /// Restores a minimized window, then tries to make it the foreground window in stages. First it
    /// calls SetForegroundWindow directly. Next it retries with the input of the window's thread
    /// attached to the foreground thread. As a last resort it retries with the foreground lock
    /// timeout set to zero.
    /// </summary>
    public static void BringWindowToFront(IntPtr handle)
    {
        if (NativeMethods.IsIconic(handle))
        {
            NativeMethods.ShowWindow(handle, ShowWindowFlags.SW_RESTORE);
        }
        NativeMethods.ShowWindow(handle, ShowWindowFlags.SW_SHOW);
        NativeMethods.SetForegroundWindow(handle);
        IntPtr foregroundWindow = NativeMethods.GetForegroundWindow();
        uint foregroundThread = NativeMethods.GetWindowThreadProcessId(foregroundWindow, IntPtr.Zero);
        uint windowThread = NativeMethods.GetWindowThreadProcessId(handle, IntPtr.Zero);
        // The attach is undone right after the two calls, and it is only attempted if attaching
        // succeeds.
        if (NativeMethods.AttachThreadInput(windowThread, foregroundThread, true))
        {
            NativeMethods.BringWindowToTop(handle);
            NativeMethods.SetForegroundWindow(handle);
            NativeMethods.AttachThreadInput(windowThread, foregroundThread, false);
        }
        if (handle == NativeMethods.GetForegroundWindow())
        {
            return;
        }
        // The buffer is zeroed first, so a failed read leaves a timeout of 0. The SET action takes
        // its value in the pointer argument, so the saved timeout is restored by passing it as an
        // IntPtr.
        IntPtr lockTimeout = IntPtr.Zero;
        IntPtr noTimeout = IntPtr.Zero;
        IntPtr timeoutBuffer = Marshal.AllocHGlobal(sizeof(int));
        try
        {
            Marshal.WriteInt32(timeoutBuffer, 0);
            NativeMethods.SystemParametersInfo(SPI_GETFOREGROUNDLOCKTIMEOUT, 0, timeoutBuffer, 0);
            lockTimeout = new IntPtr(Marshal.ReadInt32(timeoutBuffer));
        }
        finally
        {
            Marshal.FreeHGlobal(timeoutBuffer);
        }
        NativeMethods.SystemParametersInfo(SPI_SETFOREGROUNDLOCKTIMEOUT, 0, noTimeout, SPIF_SENDCHANGE);
        NativeMethods.BringWindowToTop(handle);
        NativeMethods.SetForegroundWindow(handle);
        NativeMethods.SystemParametersInfo(SPI_SETFOREGROUNDLOCKTIMEOUT, 0, lockTimeout, SPIF_SENDCHANGE);
    }

    /// <summary>
    /// Places the form beside its owner, trying the right side first, then the left, and otherwise
    /// centring it over the owner. Example: owner right 800 and form width 300 give 800 + 270 =
    /// 1070, which is less than a working area 1280 wide, so the form goes to the right. popupMode
    /// drops the form by twice system metric 46.
    /// </summary>
    public static void PositionFormBesideOwner(Form form, bool popupMode)
    {
        if (form.Owner == null) return;
        int HorizontalGap = 4 * NativeMethods.GetSystemMetrics(45);
        int VerticalGap = 2 * NativeMethods.GetSystemMetrics(46);
        int HorizontalSpaceRight = form.Owner.Right + form.Width * 9 / 10;
        Rectangle ToolWindowRectangle = Screen.FromControl(form).WorkingArea;
        if (HorizontalSpaceRight < ToolWindowRectangle.Width) {
            form.Left = form.Owner.Right + HorizontalGap;
            form.Top = form.Owner.Top + (popupMode ? VerticalGap : 0);
        } else if ((form.Owner.Left - form.Width) > 0) {
            form.Left = form.Owner.Left - form.Width - HorizontalGap;
            form.Top = form.Owner.Top + (popupMode ? VerticalGap : 0);
        } else {
            form.Left = form.Owner.Left + ((form.Owner.Width - form.Width) / 2);
            form.Top = form.Owner.Top + ((form.Owner.Height - form.Height) / 2);
        }
    }

    public static Size GetLabelTextSize(Label label)
    {
        Size oldSize = label.ClientSize;
        // Keeping the width and allowing unlimited height makes WordBreak return the wrapped
        // text's full height.
        Size newSize = new Size(oldSize.Width, int.MaxValue);
        return TextRenderer.MeasureText(label.Text, label.Font, newSize, TextFormatFlags.WordBreak);
    }

    public static void SetWindowBounds(IntPtr handle, Rectangle controlRectangle)
    {
        NativeMethods.SetWindowPos(handle,
            IntPtr.Zero,
            controlRectangle.Left,
            controlRectangle.Top,
            controlRectangle.Width,
            controlRectangle.Height,
            20u);
    }

    /// <summary>
    /// The window is placed twice, first with insert-after handle -1 and then -2, so the second
    /// placement is the one that stays.
    /// </summary>
    public static void ResetTopmostOrder(IntPtr handle)
    {
        uint DefaultLocationOnly = 19u;
        NativeMethods.SetWindowPos(handle, new IntPtr(-1), 0, 0, 0, 0, DefaultLocationOnly);
        NativeMethods.SetWindowPos(handle, new IntPtr(-2), 0, 0, 0, 0, DefaultLocationOnly);
    }

    public static FormWindowState GetWindowState(IntPtr handle)
    {
        WINDOWPLACEMENT windowPlacement = WINDOWPLACEMENT.Create();
        NativeMethods.GetWindowPlacement(handle, ref windowPlacement);
        // Any show command other than maximized or one of the four minimized ones counts as
        // Normal.
        switch (windowPlacement.ShowCmd) {
            case ShowWindowFlags.SW_SHOWMAXIMIZED:
            return FormWindowState.Maximized;
            case ShowWindowFlags.SW_FORCEMINIMIZE:
            case ShowWindowFlags.SW_MINIMIZE:
            case ShowWindowFlags.SW_SHOWMINIMIZED:
            case ShowWindowFlags.SW_SHOWMINNOACTIVE:
            return FormWindowState.Minimized;
            case ShowWindowFlags.SW_SHOW:
            case ShowWindowFlags.SW_SHOWNOACTIVATE:
            default:
            break;
        }
        return FormWindowState.Normal;
    }

    public static Rectangle GetWindowRectangle(IntPtr handle)
    {
        RECT windowRectangle;
        bool found = NativeMethods.GetWindowRect(handle, out windowRectangle);
        // Returns Rectangle.Empty when GetWindowRect fails.
        return found ? windowRectangle.ToRectangle() : Rectangle.Empty;
    }
}
