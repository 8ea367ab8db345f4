/*
 * Exposes the native record and replay entry points of iimds.dll as static P/Invoke methods.
 * Replay is initialized with a browser type and a main window handle, then takes commands with
 * coordinates, a delta and text. Recording is keyed by a process id, and the same id is passed
 * again to stop it or change its compression. A browser can be opened at a given position and size
 * and then closed. All state lives in the native library, not in this class.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using SHDocVw;
using valdaNia.Core.Properties;

namespace valdaNia.Core.Logic
{
    public static class DirectScreenImports
    {
        [DllImport("iimds.dll", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int HKDLL_GetVersion();

        [DllImport("iimds.dll", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern void HKDLL_SetJava();

        /// <summary>
        /// BrowserType is passed as its underlying int. Each bool is marshaled by default as a
        /// 4-byte Win32 BOOL, not as a 1-byte value.
        /// </summary>
        [DllImport("iimds.dll", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern bool HKReplay_Init(BrowserType nBrowserType, IntPtr hWndMain, bool bFast, bool bOutside);

        /// <summary>
        /// Unlike most entries here this uses the Unicode charset, so pszCmd and pszText arrive as
        /// UTF-16 strings. With ExactSpelling, the export must have exactly this name, with no W
        /// suffix.
        /// </summary>
        [DllImport("iimds.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern void HKReplay_Command(string pszCmd, int X, int Y, int Delta, string pszText);
        
        [DllImport("iimds.dll", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern void HKReplay_Stop();

        /// <summary>
        /// With the Ansi charset, the string is converted to the system code page, and characters
        /// outside that page may be replaced.
        /// </summary>
        [DllImport("iimds.dll", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern bool HKReplay_OutputDebugString(string abc);

        /// <summary>
        /// With SetLastError, the runtime saves the native last-error value, which
        /// Marshal.GetLastWin32Error can read right after this call.
        /// </summary>
        [DllImport("iimds.dll", EntryPoint = "HKRecord_Start", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern bool HKRecord_Start(BrowserType browserType, uint dwProcessId, uint dwThreadId, IntPtr hMainWnd, IntPtr hWndComm, bool bRecordOutside, bool bCompress);

        [DllImport("iimds.dll", EntryPoint = "HKRecord_Stop", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern void HKRecord_Stop(uint dwProcessId);

        [DllImport("iimds.dll", EntryPoint = "HKRecord_SetCompression", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern bool HKRecord_SetCompression(uint dwProcessId, bool bCompress);

        /// <summary>
        /// The native result comes back as a raw IntPtr handle, and szInitialUrl is sent as a
        /// UTF-16 string.
        /// </summary>
        [DllImport("iimds.dll", EntryPoint = "HKHPR_OpenBrowser", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern IntPtr HKHPR_OpenBrowser(BrowserType brt, int left, int top, int width, int height, string szInitialUrl);

        [DllImport("iimds.dll", EntryPoint = "HKHPR_CloseBrowser", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern bool HKHPR_CloseBrowser();
    }
}
