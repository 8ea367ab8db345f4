using System;
using System.Diagnostics;
using System.Linq;
using Accessibility;
using Microsoft.Win32;
using valdaNia.Core.Helpers;
using valdaNia.Core.WinApi.Declarations;

namespace valdaNia.Sidebar.Content.Helpers
{
    /// <summary>
    /// The browser's command bar (versions 7 and 8): moves the button of a toolbar extension.
    /// </summary>
    public static class IEToolbarHelper
    {
        private const uint TB_MOVEBUTTON = 0x0452;

        private const uint OBJID_CLIENT = 0xFFFFFFFC;

        /// <summary>
        /// Moves the command bar button of the extension registered under progId to the given
        /// position in the browser frame of this process. The button is found by the text the
        /// extension registers for it (Extensions\{CLSID}\ButtonText); nothing is moved when the
        /// extension or its button is not there.
        /// </summary>
        public static void MoveButton(string progId, int position)
        {
            string buttonText = GetButtonText(progId);
            if (string.IsNullOrEmpty(buttonText))
                return;
            IntPtr ieFrameHwnd = IEUtils.GetIEFrameHwndByProcessId((uint)Process.GetCurrentProcess().Id);
            if (ieFrameHwnd == IntPtr.Zero)
                return;
            IntPtr toolbarHwnd = new WindowWrapper(ieFrameHwnd).GetChildWindowByClassNames("CommandBarClass", "ReBarWindow32", "ToolbarWindow32");
            if (toolbarHwnd == IntPtr.Zero)
                return;
            IAccessible toolbar = null;
            AccessibleWrapper.AccessibleObjectFromWindow(toolbarHwnd, OBJID_CLIENT, ref toolbar);
            // The toolbar's accessible children are its buttons, in toolbar order.
            int index = new AccessibleWrapper(toolbar).Children.Select(button => button.Name).ToList().IndexOf(buttonText);
            if (index < 0 || index == position)
                return;
            User32Dll.SendMessage(toolbarHwnd, TB_MOVEBUTTON, new IntPtr(index), new IntPtr(position));
        }

        private static string GetButtonText(string progId)
        {
            using (RegistryKey clsidKey = Registry.ClassesRoot.OpenSubKey(progId + "\\CLSID"))
            {
                string clsid = clsidKey == null ? null : clsidKey.GetValue(null) as string;
                if (string.IsNullOrEmpty(clsid))
                    return null;
                string extension = "Software\\Microsoft\\Internet Explorer\\Extensions\\" + clsid;
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(extension) ?? Registry.LocalMachine.OpenSubKey(extension))
                {
                    return key == null ? null : key.GetValue("ButtonText") as string;
                }
            }
        }
    }
}
