/*
 * Intercepts a window's messages by swapping in a managed procedure that answers WM_CLOSE itself
 * and passes every other message to the procedure it replaced. StopSubclass puts the saved
 * procedure back, so StartSubclass must run first.
 */
using System;
using valdaNia.Core.WinApi.Declarations;
using System.Runtime.InteropServices;
using IMD = valdaNia.Core.WinApi.Declarations;

namespace valdaNia.Plugin
{
    public class IEWindowSubclass
    {
        private const uint WM_CLOSE = 0x0010;

        private IntPtr pOldWindowProc = IntPtr.Zero;
        private IntPtr newWndProc = IntPtr.Zero;
        /// <summary>
        /// Kept in a field so the garbage collector leaves the delegate alive while native code
        /// still holds its function pointer.
        /// </summary>
        private User32Dll.WndProcDelegate wndProcDelegate;

        public void StartSubclass(IntPtr ieFrameHandle)
        {
            wndProcDelegate = new User32Dll.WndProcDelegate(subclassedWindowProc);
            newWndProc = Marshal.GetFunctionPointerForDelegate(wndProcDelegate);
            // On a repeat call the first saved procedure is kept, so StopSubclass restores the
            // original procedure and not this class's own callback.
            if (pOldWindowProc != IntPtr.Zero)
            {
                IMD.User32Dll.SetWindowLongPtr(ieFrameHandle, User32Dll.GWL_WNDPROC, newWndProc);
                return;
            }
            pOldWindowProc = IMD.User32Dll.SetWindowLongPtr(ieFrameHandle, User32Dll.GWL_WNDPROC, newWndProc);
        }

        public void StopSubclass(IntPtr hWnd)
        {
            int iProcType = User32Dll.GWL_WNDPROC;
            IntPtr ret = IMD.User32Dll.SetWindowLongPtr(hWnd, iProcType, pOldWindowProc);
        }

        IntPtr subclassedWindowProc(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            if (msg == WM_CLOSE)
            {
                // Returning here without forwarding means the replaced procedure never sees
                // WM_CLOSE.
                return (IntPtr)1;
            }
            else
            {
                IMD.User32Dll.WndProcDelegate pOldWindowProcDel = (IMD.User32Dll.WndProcDelegate)Marshal.GetDelegateForFunctionPointer(pOldWindowProc, typeof(IMD.User32Dll.WndProcDelegate));

                return IMD.User32Dll.CallWindowProc(pOldWindowProcDel, hWnd, msg, wParam, lParam);
            }
        }

    }
}
