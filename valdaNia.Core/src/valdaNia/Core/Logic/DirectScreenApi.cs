/*
 * Static front end for the native replay and record functions in DirectScreenImports. When the
 * host is anything but the valdaNia sidebar, calls go straight to the native import. Under the
 * sidebar, each call is encoded as a text command such as "HKRecord_Stop:1234" and written to the
 * browser property "__valdaNiaDirectScreenApi". Initialize wraps replay start-up and resets the
 * target process's CPU affinity afterwards, keeping the read mask in static state.
 */
using System;
using SHDocVw;
using System.Diagnostics;

using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Helpers;
using valdaNia.Core.WinApi.Declarations;

namespace valdaNia.Core.Logic
{
    public static class DirectScreenApi
    {
        #region Fields
        /// <summary>
        /// Cached browser kind; stays UnSupported until the host type maps to a browser.
        /// </summary>
        private static BrowserType browserType = BrowserType.UnSupported;
        private static UIntPtr prevProcessAffinity = UIntPtr.Zero;
        #endregion

        #region Properties
        public static BrowserType BrowserType
        {
            get
            {
                // Computed on first read from the host type. Hosts outside the listed cases leave
                // it UnSupported, so it is worked out again on every read.
                if (browserType == BrowserType.UnSupported)
                    switch (MacroManager.HostAppType)
                    {
                        case HostAppType.IEPluginOld:
                        case HostAppType.IEPluginNew:
                        case HostAppType.valdaNiaSidebar:
                            browserType = (IEUtils.IEVersionMajor == 6) ? BrowserType.IE6 : BrowserType.IE7OrAbove;
                            break;
                        case HostAppType.valdaNiaComponent:
                        case HostAppType.valdaNiaBrowser:
                            browserType = BrowserType.BuiltIn;
                            break;
                    }
                return browserType;
            }
        }
        #endregion

        public static void HKDLL_SetJava()
        {
            DirectScreenImports.HKDLL_SetJava();
        }

        public static bool HKReplay_Init(
            WebBrowserClass webBrowser, BrowserType browserType, IntPtr hWndMain, bool bFast, bool bOutside)
        {
            if (MacroManager.HostAppType != HostAppType.valdaNiaSidebar)
                return DirectScreenImports.HKReplay_Init(browserType, hWndMain, bFast, bOutside);

            // Booleans are written as True or False and the handle as an int. With no browser,
            // nothing is sent and true is still returned.
            webBrowser?.PutProperty("__valdaNiaDirectScreenApi", 
                $"HKReplay_Init:{(int)browserType},{(int)hWndMain},{bFast},{bOutside}");
            return true;
        }

        public static void HKReplay_Command(WebBrowserClass webBrowser, string pszCmd, int X, int Y, int Delta, string pszText)
        {
            // For non-sidebar hosts this calls the native function and then also writes the
            // property whenever a browser is given, as HKReplay_Stop and HKRecord_Stop do too.
            // Init, Start and SetCompression return right after the native call.
            if (MacroManager.HostAppType != HostAppType.valdaNiaSidebar)
                DirectScreenImports.HKReplay_Command(pszCmd, X, Y, Delta, pszText);

            webBrowser?.PutProperty("__valdaNiaDirectScreenApi",
                $"HKReplay_Command:{pszCmd},{X},{Y},{Delta},{pszText}");
        }        
        
        public static void HKReplay_Stop(WebBrowserClass webBrowser)
        {
            if (MacroManager.HostAppType != HostAppType.valdaNiaSidebar)
                DirectScreenImports.HKReplay_Stop();
            // Errors from writing the property are swallowed here, unlike in HKReplay_Init and
            // HKReplay_Command.
            try
            {
                webBrowser?.PutProperty("__valdaNiaDirectScreenApi", "HKReplay_Stop");
            }
            catch (Exception) { }
        }

        public static bool HKRecord_Start(
            WebBrowserClass webBrowser, BrowserType browserType, uint dwProcessId, uint dwThreadId, IntPtr hWndMain, IntPtr hWndComm, bool bRecordOutside, bool bCompress)
        {
            if (MacroManager.HostAppType != HostAppType.valdaNiaSidebar)
                return DirectScreenImports.HKRecord_Start(browserType, dwProcessId, dwThreadId, hWndMain, hWndComm, bRecordOutside, bCompress);

            if (webBrowser == null)
                return false;
            try
            {
                webBrowser.PutProperty("__valdaNiaDirectScreenApi", 
                    $"HKRecord_Start:{(int)browserType},{dwProcessId},{dwThreadId},{(int)hWndMain},{(int)hWndComm},{bRecordOutside},{bCompress}");
            }
            catch (Exception) { return false; }
            return true;
        }

        public static bool HKRecord_Stop(WebBrowserClass webBrowser, uint dwProcessId)
        {
            if (MacroManager.HostAppType != HostAppType.valdaNiaSidebar)
                DirectScreenImports.HKRecord_Stop(dwProcessId);

            // The return value follows only the browser write, for every host type. It is false
            // when no browser is passed, even after the native stop has run.
            if (webBrowser == null)
                return false;
            try
            {
                webBrowser.PutProperty("__valdaNiaDirectScreenApi", $"HKRecord_Stop:{dwProcessId}");
            }
            catch (Exception) { return false; }
            return true;
        }

        public static bool HKRecord_SetCompression(WebBrowserClass webBrowser, uint dwProcessId, bool bCompress)
        {
            if (MacroManager.HostAppType != HostAppType.valdaNiaSidebar)
                return DirectScreenImports.HKRecord_SetCompression(dwProcessId, bCompress);

            if (webBrowser == null)
                return false;
            try
            {
                // For example, process 1234 with compression on gives
                // "HKRecord_SetCompression:1234,True".
                webBrowser.PutProperty("__valdaNiaDirectScreenApi", $"HKRecord_SetCompression:{dwProcessId},{bCompress}");
            }
            catch (Exception) { return false; }
            return true;
        }

        public static bool Initialize(WebBrowserClass webBrowser, BrowserType nBrowserType, IntPtr hWndMain, bool bFast, bool bOutside)
        {
            uint dwProcess = 0;
            // The process owning hWndMain is looked up by ID; GetProcessById throws if no such
            // process is running.
            User32Dll.GetWindowThreadProcessId(hWndMain, out dwProcess);
            Process process = Process.GetProcessById((int)dwProcess);
            IntPtr hProcess = process.Handle;

            UIntPtr lpSystemAffinityMask_;
            // The mask read before init is kept in the static field and written back after
            // HKReplay_Init, undoing any affinity change made during it. A zero mask skips the
            // reset.
            Kernel32Dll.GetProcessAffinityMask(hProcess, out prevProcessAffinity, out lpSystemAffinityMask_);

            bool result = HKReplay_Init(webBrowser, nBrowserType, hWndMain, bFast, bOutside);

            if (prevProcessAffinity != UIntPtr.Zero)
                Kernel32Dll.SetProcessAffinityMask(hProcess, prevProcessAffinity);

            return result;
        }
    }
}
