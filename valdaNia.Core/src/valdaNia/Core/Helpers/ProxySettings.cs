/*
 * Changes the proxy used for browsing. It either passes an INTERNET_PROXY_INFO block to
 * WinInetDll.InternetSetOption with no internet handle or, under the sidebar host, hands the
 * settings to the browser as a property. RestoreDefaultProxy sends the same option with only the
 * access type set.
 */
namespace valdaNia.Core.Helpers
{
    using System;
    using System.Runtime.InteropServices;
    using SHDocVw;
    
    using valdaNia.Core.Entities.Enums;
    using valdaNia.Core.Logic;
    using valdaNia.Core.WinAPI.Constants;
    using valdaNia.Core.WinApi.Declarations;

    /// <summary>
    /// Class provides functionality to proxies manipulations.
    /// </summary>
    public class ProxySettings
    {
        public static bool SetProxy(WebBrowserClass webBrowser, string proxy, string proxyBypass)
        {
            // The sidebar host skips the WinINet call and returns SetProxyUsingBHO's result, which
            // is always true.
            if (MacroManager.HostAppType == HostAppType.valdaNiaSidebar)
            {
                return SetProxyUsingBHO(webBrowser, proxy, proxyBypass);
            }
            var inet = new INTERNET_PROXY_INFO
            {
                dwAccessType = 3,
                lpszProxy = proxy,
                lpszProxyBypass = proxyBypass
            };
            // The struct is copied into unmanaged memory, which the finally block frees even if
            // marshalling or the call fails.
            IntPtr intPtrStruct = Marshal.AllocCoTaskMem(Marshal.SizeOf(inet));
            try
            {
                Marshal.StructureToPtr(inet, intPtrStruct, false);
                return WinInetDll.InternetSetOption(
                    IntPtr.Zero,
                    38,
                    intPtrStruct,
                    Marshal.SizeOf(inet));
            }
            finally
            {
                Marshal.FreeCoTaskMem(intPtrStruct);
            }
        }

        /// <summary>
        /// Packs the values as "PROXY|&lt;proxy&gt;|&lt;bypass&gt;" into the _mcodeProxy browser
        /// property; a null proxy or bypass becomes an empty field.
        /// </summary>
        public static bool SetProxyUsingBHO(WebBrowserClass webBrowser, string proxy, string bypass)
        {
            ((WebBrowserClass) webBrowser).PutProperty("_mcodeProxy", string.Format("PROXY|{0}|{1}", (object)proxy, (object)bypass));
            return true;
        }

        public static bool RestoreDefaultProxy()
        {
            // Only the access type is set; the proxy and bypass strings stay null.
            var inet = new INTERNET_PROXY_INFO {dwAccessType = 0};
            IntPtr intPtrStruct = Marshal.AllocCoTaskMem(Marshal.SizeOf(inet));
            try
            {
                Marshal.StructureToPtr(inet, intPtrStruct, false);
                return WinInetDll.InternetSetOption(
                    IntPtr.Zero,
                    38,
                    intPtrStruct,
                    Marshal.SizeOf(inet));
            }
            finally
            {
                Marshal.FreeCoTaskMem(intPtrStruct);
            }
        }
    }
}
