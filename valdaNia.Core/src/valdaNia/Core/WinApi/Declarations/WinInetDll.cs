using System;
using System.Runtime.InteropServices;

namespace valdaNia.Core.WinApi.Declarations
{
    /// <summary>
    /// The wininet.dll functions the program calls (cache, cookies, proxy), as P/Invoke
    /// declarations.
    /// </summary>
    public static class WinInetDll
    {
        [DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool DeleteUrlCacheEntry(string lpszUrlName);

        [DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool DeleteUrlCacheEntry(IntPtr lpszUrlName);

        [DllImport("wininet.dll", SetLastError = true)]
        public static extern bool DeleteUrlCacheGroup(long groupId, int dwFlags, IntPtr lpReserved);

        [DllImport("wininet.dll", SetLastError = true)]
        public static extern bool FindCloseUrlCache(IntPtr hEnumHandle);

        [DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr FindFirstUrlCacheEntry(string lpszUrlSearchPattern, IntPtr lpFirstCacheEntryInfo, ref int lpdwFirstCacheEntryInfoBufferSize);

        [DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool FindNextUrlCacheEntry(IntPtr hEnumHandle, IntPtr lpNextCacheEntryInfo, ref int lpdwNextCacheEntryInfoBufferSize);

        [DllImport("wininet.dll", SetLastError = true)]
        public static extern IntPtr FindFirstUrlCacheGroup(int dwFlags, int dwFilter, IntPtr lpSearchCondition, int dwSearchCondition, ref long lpGroupId, IntPtr lpReserved);

        [DllImport("wininet.dll", SetLastError = true)]
        public static extern bool FindNextUrlCacheGroup(IntPtr hFind, ref long lpGroupId, IntPtr lpReserved);

        [DllImport("wininet.dll", SetLastError = true)]
        public static extern bool InternetSetOption(IntPtr hInternet, int dwOption, IntPtr lpBuffer, int dwBufferLength);
    }
}
