/*
 * Wraps the accessibility object of a notification bar window and walks its accessible tree by
 * fixed child-index paths to reach the Save and Cancel buttons. The download file name comes from
 * a separate top-level download manager window. That window is located on demand by enumerating
 * top-level windows and cached once found. Its accessible tree is then walked by index paths to a
 * named element.
 */
using System;
using System.Runtime.InteropServices;
using valdaNia.Core.Logic;
using valdaNia.Core.WinApi.Declarations;
using valdaNia.Core.Helpers;

namespace valdaNia.Core.DialogManager.Helpers
{
    public class NotificationBarWrapper : AccessibleWrapper
    {
        private IntPtr _downloadManagerHwnd = IntPtr.Zero;

        /// <summary>
        /// Takes the first child of the given window with the notification bar class, and throws
        /// ArgumentException when there is none. ThrowExceptionForHR raises an exception for a
        /// failing HRESULT from AccessibleObjectFromWindow, which fills the inherited
        /// AccessibleObject.
        /// </summary>
        public NotificationBarWrapper(WindowWrapper ieDialogWindow)
        {
            IntPtr childWindow = ieDialogWindow.GetChildWindow(IntPtr.Zero, IEResourceHelper.NotificationBarClass, null);
            if (!User32Dll.IsWindow(childWindow))
            {
                throw new ArgumentException(IEResourceHelper.NotificationBarNotFound, IEResourceHelper.NotificationBarClass);
            }
            Marshal.ThrowExceptionForHR(AccessibleWrapper.AccessibleObjectFromWindow(childWindow, NativeMsg.CHILDID_SELF, ref this.AccessibleObject));
        }

        /// <summary>
        /// Enumeration runs only while the cached handle is Zero. A found handle is reused for the
        /// wrapper's lifetime, and an unsuccessful lookup repeats on every get.
        /// </summary>
        public IntPtr DownloadManagerHwnd
        {
            get
            {
                if (this._downloadManagerHwnd == IntPtr.Zero)
                {
                    User32Dll.EnumWindows(new User32Dll.EnumWindowsProc(this.FindDownloadManagerWindow), IntPtr.Zero);
                }
                return this._downloadManagerHwnd;
            }
        }

        /// <summary>
        /// The button is taken from path 3,1 when that element has exactly one child; otherwise
        /// path 3,2 is used.
        /// </summary>
        public AccessibleWrapper GetIE9SaveButton()
        {
            AccessibleWrapper result = base.GetChildControlByIndices(new int[]
            {
                3, 
                1
            });
            if (result.ChildCount != 1)
            {
                result = this.GetChildControlByIndices(new int[]
                {
                    3, 
                    2
                });
            }
            return result;
        }

        /// <summary>
        /// Path 3,2 is used unless it equals the save button's result, as when the save lookup fell
        /// back to 3,2; the cancel button then shifts to 3,3.
        /// </summary>
        public AccessibleWrapper GetIE9CancelButton()
        {
            AccessibleWrapper accessibleWrapper = this.GetChildControlByIndices(new int[]
            {
                3, 
                2
            });
            if (accessibleWrapper.Equals(this.GetIE9SaveButton()))
            {
                accessibleWrapper = this.GetChildControlByIndices(new int[]
                {
                    3, 
                    3
                });
            }
            return accessibleWrapper;
        }

        /// <summary>
        /// Returns Empty when no download manager window exists. Otherwise it walks to element
        /// 3,0,3 and takes its child 4. If child 4 has no children, child 3 is used instead. The
        /// result is Empty when that lookup yields null, and the element's Name otherwise.
        /// </summary>
        public string GetIE9DownloadFileName()
        {
            string result;
            if (this.DownloadManagerHwnd == IntPtr.Zero)
            {
                result = string.Empty;
            }
            else
            {
                AccessibleWrapper accessibleWrapper = new AccessibleWrapper(this.DownloadManagerHwnd);
                AccessibleWrapper childControlByIndices = accessibleWrapper.GetChildControlByIndices(new int[]
                {
                    3, 
                    0, 
                    3
                });
                AccessibleWrapper accessibleWrapper2 = childControlByIndices.GetChildControlByIndices(new int[]
                {
                    4
                });
                if (accessibleWrapper2 != null && accessibleWrapper2.ChildCount == 0)
                {
                    accessibleWrapper2 = childControlByIndices.GetChildControlByIndices(new int[]
                    {
                        3
                    });
                }
                if (accessibleWrapper2 == null)
                {
                    result = string.Empty;
                }
                else
                {
                    result = accessibleWrapper2.Name;
                }
            }
            return result;
        }

        /// <summary>
        /// EnumWindows callback: returning false on the first match stops the enumeration. The
        /// match requires the message box class and an exact culture-sensitive title. It also
        /// requires the same process as the browser window of MacroManager.Instance, rather than of
        /// any manager passed elsewhere.
        /// </summary>
        private bool FindDownloadManagerWindow(IntPtr hwnd, IntPtr lParam)
        {
            WindowWrapper windowWrapper = new WindowWrapper(hwnd);
            uint num;
            User32Dll.GetWindowThreadProcessId(hwnd, out num);
            uint num2;
            User32Dll.GetWindowThreadProcessId(MacroManager.Instance.WebBrowserHwnd, out num2);
            bool flag = windowWrapper.ClassName == IEResourceHelper.MessageBoxClass && windowWrapper.WindowText.Equals(IEResourceHelper.DownloadManagerDialogTitle, StringComparison.CurrentCulture) && num == num2;
            if (flag)
            {
                this._downloadManagerHwnd = hwnd;
            }
            return !flag;
        }
    }
}
