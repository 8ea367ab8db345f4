/*
 * Wraps the accessibility object of a window's notification bar and finds its save and cancel
 * buttons by fixed child index paths. It also locates a separate download manager window by
 * enumerating top-level windows and caches that handle. The download file name is then read from
 * that window's accessibility tree. Construction throws if the notification bar child is missing
 * or its accessibility object cannot be obtained.
 */
using System;
using valdaNia.Core.DialogManager.Helpers;
using valdaNia.Core.Helpers;
using valdaNia.Core.Logic;
using valdaNia.Core.WinApi.Declarations;

namespace valdaNia.Core.DialogManager.IEObserver
{
    public class NotificationBarWrapper : AccessibleWrapper
    {
        /// <summary>
        /// Zero means the window has not been found yet, so the getter repeats the enumeration on
        /// each access until a match is stored.
        /// </summary>
        private IntPtr _IE9DownloadManagerHwnd = IntPtr.Zero;
        public NotificationBarWrapper(WindowWrapper ieDialogWindow)
        {
            var hwnd = ieDialogWindow.GetChildWindow(IntPtr.Zero, Constants.NotificationBarClass, null);
            if (!User32Dll.IsWindow(hwnd))
            {
                throw new ArgumentException(@"Error accessing save dialog window accessibility interface", "hwnd");
            }

            // A failing HRESULT is turned into a .NET exception, so construction does not finish
            // without a successful accessibility call.
            System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(AccessibleObjectFromWindow(hwnd,
                                                                                                  NativeMsg.
                                                                                                      CHILDID_SELF,
                                                                                                  ref AccessibleObject));
        }

        /// <summary>
        /// The notification bar of the browser window hwnd.
        /// </summary>
        public NotificationBarWrapper(IntPtr hwnd) : this(new WindowWrapper(hwnd))
        {
        }

        public IntPtr DownloadManagerHwnd
        {
            get
            {
                if (_IE9DownloadManagerHwnd == IntPtr.Zero)
                {
                    // EnumChildProc stores the matching handle and stops the enumeration at the
                    // first match.
                    User32Dll.EnumWindows(EnumChildProc, IntPtr.Zero);
                }
                return _IE9DownloadManagerHwnd;
            }
        }

        public AccessibleWrapper GetIE9SaveButton()
        {
            // Child 1 under child 3 is used when it has exactly one child; otherwise child 2 is
            // taken.
            var saveButtonObject = GetChildControlByIndices(3, 1);
            if (saveButtonObject.ChildCount != 1)
            {
                saveButtonObject = GetChildControlByIndices(3, 2);
            }

            return saveButtonObject;
        }

        public AccessibleWrapper GetIE9CancelButton()
        {
            var cancelButtonObject = GetChildControlByIndices(3, 2);
            // When the save button fell back to index 2, cancel moves to index 3 so that it does
            // not return the same object as save.
            if (cancelButtonObject.Equals(GetIE9SaveButton()))
            {
                cancelButtonObject = GetChildControlByIndices(3, 3);
            }

            return cancelButtonObject;
        }

        public string GetIE9DownloadFileName()
        {
            if (DownloadManagerHwnd == IntPtr.Zero)
            {
                return string.Empty;
            }
            
            var downloadManagerObject = new AccessibleWrapper(DownloadManagerHwnd);
            // Child path 3 → 0 → 3 inside the download manager's accessibility tree.
            var linkToSaveFile = downloadManagerObject.GetChildControlByIndices(3, 0, 3);
            var fileNameItem = linkToSaveFile.GetChildControlByIndices(4);
            // If item 4 exists but has no children, item 3 holds the name instead.
            if (fileNameItem != null && fileNameItem.ChildCount == 0)
            {
                fileNameItem = linkToSaveFile.GetChildControlByIndices(3);
            }

            if (fileNameItem == null)
            {
                return string.Empty;
            }

            return fileNameItem.Name;
		}

		/// <summary>
		/// An EnumWindows callback that matches a window with the normal dialog class, a caption
		/// equal to the download manager title and the same process as the browser window.
		/// </summary>
		private bool EnumChildProc(IntPtr hwndChild, IntPtr lParam)
		{
			var childWindow = new WindowWrapper(hwndChild);
			User32Dll.GetWindowThreadProcessId(hwndChild, out uint childWindowProcessId);
			User32Dll.GetWindowThreadProcessId(MacroManager.Instance.WebBrowserHwnd, out uint ieProcessId);
			bool result = childWindow.ClassName == Constants.NormalDialogClass &&
						  childWindow.WindowText.Equals(IEResourceHelper.DownloadManagerDialogTitle,
														StringComparison.CurrentCulture) &&
						  childWindowProcessId == ieProcessId;

			if (result)
			{
				_IE9DownloadManagerHwnd = hwndChild;
			}

			// Returning false on a match stops EnumWindows, so the first matching window wins.
			return !result;
		}
	}
}
