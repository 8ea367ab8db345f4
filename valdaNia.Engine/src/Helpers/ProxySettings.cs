/*
 * Sets or resets the WinINet proxy through InternetSetOption with a null internet handle, which
 * applies the option to the process rather than to a single connection. Both methods marshal an
 * INTERNET_PROXY_INFO into unmanaged memory, pass it with its size, and free the memory
 * afterwards. Each returns whether the call succeeded.
 */
using System;

using System.Runtime.InteropServices;
using valdaNia.Utils.WinAPI.Constants;
using valdaNia.Utils.WinApi.Declarations;

namespace valdaNia.Engine.Helpers
{
    public class ProxySettings
    {
        public static bool SetProxy(string proxy, string proxyBypass)
        {
            // The proxy and bypass strings are passed on as given; nothing here checks them
            // against WinINet's list formats.
            var proxyInfo = new INTERNET_PROXY_INFO
                                {
                                    dwAccessType = Inet.INTERNET_OPEN_TYPE_PROXY,
                                    lpszProxy = proxy,
                                    lpszProxyBypass = proxyBypass
                                };

            IntPtr intPtrProxyInfo = Marshal.AllocCoTaskMem(Marshal.SizeOf(proxyInfo));
            bool iReturn;
            try
            {

                // The memory is freshly allocated, so there is no old structure content to free
                // first.
                Marshal.StructureToPtr(proxyInfo, intPtrProxyInfo, false);

                iReturn = WinInetDll.InternetSetOption(IntPtr.Zero, Option.INTERNET_OPTION_PROXY,
                                                       intPtrProxyInfo, Marshal.SizeOf(proxyInfo));
            }
            finally
            {
                // Released in finally, so the block is freed even if marshaling or the call
                // throws.
                Marshal.FreeCoTaskMem(intPtrProxyInfo);
            }

            return iReturn;
        }

        public static bool RestoreDefaultProxy()
        {
            // The preconfigured access type makes WinINet use the system's configured proxy
            // settings again instead of an explicit server.
            var proxyInfo = new INTERNET_PROXY_INFO {dwAccessType = Inet.INTERNET_OPEN_TYPE_PRECONFIG};

            IntPtr intPtrProxyInfo = Marshal.AllocCoTaskMem(Marshal.SizeOf(proxyInfo));
            bool iReturn;
            try
            {

                Marshal.StructureToPtr(proxyInfo, intPtrProxyInfo, false);

                iReturn = WinInetDll.InternetSetOption(IntPtr.Zero, Option.INTERNET_OPTION_PROXY,
                                                       intPtrProxyInfo, Marshal.SizeOf(proxyInfo));
            }
            finally
            {
                Marshal.FreeCoTaskMem(intPtrProxyInfo);
            }

            return iReturn;
        }
    }
}
