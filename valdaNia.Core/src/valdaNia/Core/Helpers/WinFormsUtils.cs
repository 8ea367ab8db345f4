/*
 * Static helpers around Win32 user32 calls for WinForms code. They force a window to the
 * foreground, place a form beside its owner, measure wrapped label text, move or raise windows
 * without activating them, and read a window's show state and screen rectangle. Each method stands
 * alone and shares no state. ForceForegroundWindow alone changes a system-wide setting, and it
 * writes the saved value back before returning.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using valdaNia.Core.WinAPI.Constants;
using valdaNia.Core.WinAPI.Structs;
using valdaNia.Core.WinApi.Declarations;

namespace valdaNia.Core.Helpers
{
    public class WinFormsUtils
    {
        /// <summary>
        /// Action codes passed to SystemParametersInfo to read and write the foreground lock
        /// timeout; SPIF_SENDCHANGE broadcasts the change.
        /// </summary>
        private const uint SPI_GETFOREGROUNDLOCKTIMEOUT = 0x2000;
        private const uint SPI_SETFOREGROUNDLOCKTIMEOUT = 0x2001;
        private const uint SPIF_SENDCHANGE = 0x2;

        public static void ForceForegroundWindow(IntPtr hWnd)
        {
            // A minimized window is restored first, so the following show and foreground calls act
            // on a visible window.
            if (User32Dll.IsIconic(hWnd))
            {
                User32Dll.ShowWindowAsync(hWnd, ShowWindowFlags.SW_RESTORE);
            }

            User32Dll.ShowWindowAsync(hWnd, ShowWindowFlags.SW_SHOW);
            User32Dll.SetForegroundWindow(hWnd);

            // Attaching the target window's thread input to the foreground window's thread lets
            // SetForegroundWindow act as if called from the thread that owns the foreground. The
            // attachment is released right after.
            uint foreTheadId = User32Dll.GetWindowThreadProcessId(User32Dll.GetForegroundWindow(), IntPtr.Zero);
            uint appTheadId = User32Dll.GetWindowThreadProcessId(hWnd, IntPtr.Zero);

            if (User32Dll.AttachThreadInput(appTheadId, foreTheadId, true))
            {
                User32Dll.BringWindowToTop(hWnd);

                User32Dll.SetForegroundWindow(hWnd);

                User32Dll.AttachThreadInput(appTheadId, foreTheadId, false);
            }

            // If the window is already in front at this point, return and leave the system
            // foreground lock timeout untouched.
            if (hWnd == User32Dll.GetForegroundWindow())
                return;

            IntPtr timeout = IntPtr.Zero;
            IntPtr ptrSPIF_SENDCHANGE = IntPtr.Zero;

            // The current timeout is read through a four-byte unmanaged buffer. It is zeroed first
            // so a failed read yields zero, and it is freed even if the read throws.
            IntPtr timeoutBuffer = Marshal.AllocHGlobal(sizeof(int));
            try
            {
                Marshal.WriteInt32(timeoutBuffer, 0);
                User32Dll.SystemParametersInfo(SPI_GETFOREGROUNDLOCKTIMEOUT, 0, timeoutBuffer, 0);
                timeout = new IntPtr(Marshal.ReadInt32(timeoutBuffer));
            }
            finally
            {
                Marshal.FreeHGlobal(timeoutBuffer);
            }
            // For the set action the value travels in the pointer argument itself, so passing
            // IntPtr.Zero sets the timeout to zero while the window is raised. The saved value is
            // written back afterwards the same way.
            User32Dll.SystemParametersInfo(SPI_SETFOREGROUNDLOCKTIMEOUT, 0, ptrSPIF_SENDCHANGE, SPIF_SENDCHANGE);

            User32Dll.BringWindowToTop(hWnd);
            User32Dll.SetForegroundWindow(hWnd);

            User32Dll.SystemParametersInfo(SPI_SETFOREGROUNDLOCKTIMEOUT, 0, timeout, SPIF_SENDCHANGE);
        }

        public static void SnapFormToOwner(Form form, bool addHeightDelta)
        {
            Rectangle workingArea;

            if (form.Owner == null)
                return;

            // Gap between owner and form is four edge widths horizontally and two edge heights
            // vertically, e.g. 8 and 4 pixels if both metrics return 2.
            int horDelta = 4 * User32Dll.GetSystemMetrics(45); // SM_CXEDGE
            int verDelta = 2 * User32Dll.GetSystemMetrics(46); // SM_CYEDGE

            // Right placement is chosen when the owner's right edge plus nine tenths of the form
            // width stays under the working area width. Owner Right 800 and form Width 300 give
            // 1070, which fits a 1920-wide area. Otherwise the left side is tried, then centering
            // over the owner.
            int formRight = form.Owner.Right + (form.Width * 9) / 10;
            workingArea = Screen.FromControl(form).WorkingArea;
            if (formRight < workingArea.Width)
            {
                //Right
                form.Left = form.Owner.Right + horDelta;
                // addHeightDelta shifts the form down by the vertical gap; centering ignores it.
                form.Top = form.Owner.Top + (addHeightDelta ? verDelta : 0);
            }
            else if (form.Owner.Left - form.Width > 0)
            {
                //Left
                form.Left = form.Owner.Left - form.Width - horDelta;
                form.Top = form.Owner.Top + (addHeightDelta ? verDelta : 0);
            }
            else
            {
                //Center
                form.Left = form.Owner.Left + (form.Owner.Width - form.Width) / 2;
                form.Top = form.Owner.Top + (form.Owner.Height - form.Height) / 2;
            }
        }

        public static Size GetLabelTextSize(Label label)
        {
            // Width is fixed to the label's client width and height is left unbounded, so
            // WordBreak wrapping yields the full height the text needs.
            Size labelSize = label.ClientSize;
            Size proposedSize = new Size(labelSize.Width, Int32.MaxValue);
            return TextRenderer.MeasureText(label.Text, label.Font, proposedSize, TextFormatFlags.WordBreak);
        }

        public static void MoveWindowWithoutActivating(IntPtr hWnd, Rectangle targetRect)
        {
            User32Dll.SetWindowPos(hWnd, IntPtr.Zero, targetRect.Left, targetRect.Top, targetRect.Width, targetRect.Height, User32Dll.SWP_NOZORDER | User32Dll.SWP_NOACTIVATE);
        }

        public static void BringToFrontWithoutActivating(IntPtr hWnd)
        {
            // Making the window topmost and then non-topmost raises it above the ordinary windows
            // without leaving it topmost; NOACTIVATE keeps focus where it is.
            User32Dll.SetWindowPos(hWnd, User32Dll.HWND_TOPMOST, 0, 0, 0, 0, 
                                    User32Dll.SWP_NOMOVE | User32Dll.SWP_NOSIZE | User32Dll.SWP_NOACTIVATE);
            User32Dll.SetWindowPos(hWnd, User32Dll.HWND_NOTOPMOST, 0, 0, 0, 0, 
                                    User32Dll.SWP_NOMOVE | User32Dll.SWP_NOSIZE | User32Dll.SWP_NOACTIVATE);
        }

        public static void BringToFront(IntPtr hWnd, bool hide = true)
        {
            uint flags = User32Dll.SWP_NOMOVE | User32Dll.SWP_NOSIZE | User32Dll.SWP_NOACTIVATE;
            // By default the window is hidden as part of the reorder; passing false shows it
            // instead.
            flags = hide ? flags | User32Dll.SWP_HIDEWINDOW : flags | User32Dll.SWP_SHOWWINDOW;

            User32Dll.SetWindowPos(hWnd, User32Dll.HWND_TOPMOST, 0, 0, 0, 0, flags);
            User32Dll.SetWindowPos(hWnd, User32Dll.HWND_NOTOPMOST, 0, 0, 0, 0, flags);
        }

        public static FormWindowState GetWindowState(IntPtr hWnd)
        {
            WINDOWPLACEMENT placement = WINDOWPLACEMENT.Default;
            User32Dll.GetWindowPlacement(hWnd, ref placement);

            // Only the maximized and minimized show commands are mapped; any other stored command,
            // such as normal or restore, reports Normal.
            switch (placement.ShowCmd)
            {
                case ShowWindowFlags.SW_SHOWMAXIMIZED: return FormWindowState.Maximized;
                case ShowWindowFlags.SW_SHOWMINIMIZED: case ShowWindowFlags.SW_SHOWMINNOACTIVE:
                case ShowWindowFlags.SW_MINIMIZE: case ShowWindowFlags.SW_FORCEMINIMIZE: return FormWindowState.Minimized;
                default: return FormWindowState.Normal;
            }
        }

        public static Rectangle GetWindowRect(IntPtr hWnd)
        {
            // Rectangle.Empty is returned when the window rectangle can't be read, e.g. for a
            // destroyed handle.
            if (User32Dll.GetWindowRect(hWnd, out RECT rect))
                return rect.GetRectangle();

            return Rectangle.Empty;
        }
    }
}
