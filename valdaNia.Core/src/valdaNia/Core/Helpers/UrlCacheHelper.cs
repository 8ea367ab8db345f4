/*
 * Clears WinINet state through the WinInetDll interop calls, with two public static helpers. One
 * ends the browser session, which drops session cookies. The other first deletes every URL cache
 * group and then walks the cache entries one by one to delete each by its source URL. Each entry
 * record is read into an unmanaged buffer that is grown whenever the API asks for more room.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using valdaNia.Core.WinApi.Declarations;

namespace valdaNia.Core.Helpers
{
    /// <summary>
    /// Clear session cookies or delete all URL cache entries
    /// </summary>
    public class UrlCacheHelper
    {
        /// <summary>
        /// Clears all session cookies
        /// </summary>
        public static void ClearSessionCookies()
        {
            // Passing a zero handle with no buffer and length 0 sets this option without an open
            // internet handle, and any exception from the call is swallowed.
            const int INTERNET_OPTION_END_BROWSER_SESSION = 42;

            try
            {
                WinInetDll.InternetSetOption(IntPtr.Zero, INTERNET_OPTION_END_BROWSER_SESSION, IntPtr.Zero, 0);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clear cache and cookies
        /// </summary>
        public static void ClearCacheAndCookies()
        {
            IntPtr enumHandle;

            // Clear cache groups 
            long groupId = 0;
            int entrySize = 0;

            // The first group id is written into groupId; a zero handle means there are no groups
            // to enumerate.
            enumHandle = WinInetDll.FindFirstUrlCacheGroup(0, 0, IntPtr.Zero, 0, ref groupId, IntPtr.Zero);
            const int CACHEGROUP_FLAG_FLUSHURL_ONDELETE = 2;
            const int ERROR_INSUFFICIENT_BUFFER = 122;

            if (enumHandle != IntPtr.Zero)
            {
                do
                {
                    // Deletes the current group with the flush flag, so the group's URLs go with
                    // it; the loop stops when FindNextUrlCacheGroup returns false.
                    WinInetDll.DeleteUrlCacheGroup(groupId, CACHEGROUP_FLAG_FLUSHURL_ONDELETE, IntPtr.Zero);
                } while (WinInetDll.FindNextUrlCacheGroup(enumHandle, ref groupId, IntPtr.Zero));
            }

            WinInetDll.FindCloseUrlCache(enumHandle);

            // Clear cache entries 
            enumHandle = WinInetDll.FindFirstUrlCacheEntry(null, IntPtr.Zero, ref entrySize);

            // The sizing call with no buffer is expected to fail with ERROR_INSUFFICIENT_BUFFER
            // and write the needed size into entrySize; any other outcome stops before allocating.
            if (enumHandle != IntPtr.Zero || Marshal.GetLastWin32Error() != ERROR_INSUFFICIENT_BUFFER)
            {
                return; // Something is wrong 
            }

            int lpdwCacheEntryInfoBufferSize = entrySize;
            IntPtr lpCacheEntryInfoBuffer = Marshal.AllocHGlobal(lpdwCacheEntryInfoBufferSize);

            enumHandle = WinInetDll.FindFirstUrlCacheEntry(null, lpCacheEntryInfoBuffer, ref entrySize);

            int lastResult;

            if (enumHandle != IntPtr.Zero)
            {
                do
                {
                    var internetCacheEntry =
                        (INTERNET_CACHE_ENTRY_INFO)Marshal.PtrToStructure(lpCacheEntryInfoBuffer,
                            typeof(INTERNET_CACHE_ENTRY_INFO));

                    // The previous call overwrites entrySize, so it is reset to the real buffer
                    // capacity before each FindNext.
                    entrySize = lpdwCacheEntryInfoBufferSize;
                    WinInetDll.DeleteUrlCacheEntry(internetCacheEntry.lpszSourceUrlName);
                    bool currentResult = WinInetDll.FindNextUrlCacheEntry(enumHandle, lpCacheEntryInfoBuffer, ref entrySize);

                    // If the next entry does not fit, the buffer grows to the reported size and
                    // the same FindNext is retried once.
                    if (!currentResult && Marshal.GetLastWin32Error() == ERROR_INSUFFICIENT_BUFFER)
                    {
                        lpdwCacheEntryInfoBufferSize = entrySize;

                        lpCacheEntryInfoBuffer = Marshal.ReAllocHGlobal(lpCacheEntryInfoBuffer,
                            (IntPtr)lpdwCacheEntryInfoBufferSize);

                        currentResult = WinInetDll.FindNextUrlCacheEntry(enumHandle, lpCacheEntryInfoBuffer, ref entrySize);
                    }

                    // A false result, whether there are no more entries or some other error, ends
                    // the loop.
                    lastResult = currentResult ? 1 : 0;
                } while (lastResult != 0);

                WinInetDll.FindCloseUrlCache(enumHandle);
            }

            // Frees the current pointer, which is the one returned by the last ReAllocHGlobal if
            // the buffer was grown.
            Marshal.FreeHGlobal(lpCacheEntryInfoBuffer);
        }

        /// <summary>
        /// Explicit 80-byte layout; the field offsets step by 4 bytes for each IntPtr.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 80)]
        private struct INTERNET_CACHE_ENTRY_INFO
        {
            [FieldOffset(0)]
            public uint dwStructSize;
            [FieldOffset(4)]
            public IntPtr CacheEntryType;
            [FieldOffset(4)]
            public IntPtr lpszSourceUrlName;
            [FieldOffset(12)]
            public uint dwUseCount;
            [FieldOffset(16)]
            public uint dwHitRate;
            [FieldOffset(20)]
            public uint dwSizeLow;
            [FieldOffset(24)]
            public uint dwSizeHigh;
            [FieldOffset(28)]
            public uint dwReserved01;
            [FieldOffset(32)]
            public System.Runtime.InteropServices.ComTypes.FILETIME LastModifiedTime;
            [FieldOffset(40)]
            public System.Runtime.InteropServices.ComTypes.FILETIME ExpireTime;
            [FieldOffset(48)]
            public System.Runtime.InteropServices.ComTypes.FILETIME LastAccessTime;
            [FieldOffset(56)]
            public System.Runtime.InteropServices.ComTypes.FILETIME LastSyncTime;
            [FieldOffset(64)]
            public IntPtr lpHeaderInfo;
            [FieldOffset(68)]
            public uint dwHeaderInfoSize;
            [FieldOffset(72)]
            public IntPtr lpszFileName;
            [FieldOffset(76)]
            public uint dwReserved02;
            [FieldOffset(76)]
            public uint dwReserved03;
        }
    }
}
