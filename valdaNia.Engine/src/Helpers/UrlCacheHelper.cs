/*
 * Deletes WinINet URL cache groups and then each enumerated URL cache entry, through P/Invoke
 * declarations in WinInetDll. Cache entries are enumerated into one unmanaged buffer, which is
 * resized when an entry needs more room. Each entry is read by overlaying the
 * Struct_INTERNET_CACHE_ENTRY_INFO layout on the start of that buffer.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

using Declarations = valdaNia.Utils.WinApi.Declarations.WinInetDll;
using CLSIDS = valdaNia.Utils.WinApi.Declarations.CLSIDS;

namespace valdaNia.Engine.Helpers
{
    public class UrlCacheHelper
    {
        public UrlCacheHelper()
        {
        }
        public static void ClearCacheAndCookies()
        {
            long groupId = 0;
            int cacheEntryBufferSize = 0;

            // Enumerates cache groups, deleting each group id found before moving to the next. The
            // loop ends when FindNextUrlCacheGroup fails.
            IntPtr pEnumHandle = Declarations.FindFirstUrlCacheGroup(0, 0, IntPtr.Zero, 0, ref groupId, IntPtr.Zero);
            while (pEnumHandle != IntPtr.Zero)
            {
                Declarations.DeleteUrlCacheGroup(groupId, 2, IntPtr.Zero);
                
                bool success = Declarations.FindNextUrlCacheGroup(pEnumHandle, ref groupId, IntPtr.Zero);
                if (!success)
                {
                    break;
                }
            }
            Declarations.FindCloseUrlCache(pEnumHandle);

            // The first call passes no buffer, so the API writes the needed size into
            // cacheEntryBufferSize. Only a failure with last error 122 leads to the allocation
            // below.
            pEnumHandle = Declarations.FindFirstUrlCacheEntry(null, IntPtr.Zero, ref cacheEntryBufferSize);
            if (pEnumHandle == IntPtr.Zero && Marshal.GetLastWin32Error() == 122)
            {
                int buffsize = cacheEntryBufferSize;
                // One buffer is reused for all entries. It is freed at the end of this block
                // whether or not enumeration started.
                IntPtr entry = Marshal.AllocHGlobal(buffsize);
                pEnumHandle = Declarations.FindFirstUrlCacheEntry(null, entry, ref cacheEntryBufferSize);
                if (pEnumHandle != IntPtr.Zero)
                {
                    bool success;
                    do
                    {
                        // Only the fixed 80-byte header is copied out. The string pointers in it
                        // point into the same buffer, so the entry must be used before the next
                        // find call overwrites that buffer.
                        var structure = (Struct_INTERNET_CACHE_ENTRY_INFO)Marshal.PtrToStructure(entry, typeof(Struct_INTERNET_CACHE_ENTRY_INFO));
                        Logger.WriteDebug(LiteralMessages.DeletedFromCache, structure.CacheEntryType, structure.lpszLocalFileName);
                        // The find call writes the size it needed back into this variable, so the
                        // variable is reset to the real buffer size before each call.
                        cacheEntryBufferSize = buffsize;
                        Declarations.DeleteUrlCacheEntry(structure.lpszSourceUrlName);
                        success = Declarations.FindNextUrlCacheEntry(pEnumHandle, entry, ref cacheEntryBufferSize);
                        // Example: with a 600-byte buffer and a next entry needing 900 bytes, the
                        // call fails with 122 and sets 900. The buffer then grows to 900 and the
                        // call is repeated once.
                        if (!success && Marshal.GetLastWin32Error() == 122)
                        {
                            buffsize = cacheEntryBufferSize;
                            entry = Marshal.ReAllocHGlobal(entry, (IntPtr)buffsize);
                            success = Declarations.FindNextUrlCacheEntry(pEnumHandle, entry, ref cacheEntryBufferSize);
                        }
                    } while (success);
                    Declarations.FindCloseUrlCache(pEnumHandle);
                }
                Marshal.FreeHGlobal(entry);
            }
        }
        
		/// <summary>
		/// Uses an explicit layout with fixed offsets. Each pointer field has a 4-byte slot, so the
		/// layout matches that pointer size.
		/// </summary>
		[StructLayout(LayoutKind.Explicit, Size = 80)]
		struct Struct_INTERNET_CACHE_ENTRY_INFO
		{
		    [FieldOffset(0)] 
            public uint dwStructSize;                    // version
		    [FieldOffset(4)]
			public IntPtr lpszSourceUrlName;             // pointer to URL name string
		    [FieldOffset(8)]
            public IntPtr lpszLocalFileName;             // pointer to local file name string
		    [FieldOffset(12)]
            public uint CacheEntryType;                  // cache type bit mask
		    [FieldOffset(16)]
            public uint dwUseCount;                      // current users count
		    [FieldOffset(20)] 
            public uint dwHitRate;                       // hit rate
		    [FieldOffset(24)]
            public uint dwSizeLow;                       // low DWORD of file size
		    [FieldOffset(28)]
            public uint dwSizeHigh;                      // high DWORD of file size
		    [FieldOffset(32)]
            public System.Runtime.InteropServices.ComTypes.FILETIME LastModifiedTime;            // last modified time
		    [FieldOffset(40)]
            public System.Runtime.InteropServices.ComTypes.FILETIME ExpireTime;                  // expire time
		    [FieldOffset(48)]
            public System.Runtime.InteropServices.ComTypes.FILETIME LastAccessTime;              // last accessed time
		    [FieldOffset(56)]
            public System.Runtime.InteropServices.ComTypes.FILETIME LastSyncTime;                // last synced time
		    [FieldOffset(64)]
            public IntPtr lpHeaderInfo;                  // pointer to header info
		    [FieldOffset(68)]
            public uint dwHeaderInfoSize;                // size of header info
		    [FieldOffset(72)]
            public IntPtr lpszFileExtension;             // File extension used to retrieve the urlcache item
		    /// <summary>
		    /// dwExemptDelta and dwReserved share offset 76, so the final union takes one 4-byte
		    /// slot.
		    /// </summary>
		    [FieldOffset(76)]
            public uint dwExemptDelta;                   // exemption delta from last access time

		    //union
		    [FieldOffset(76)]
            public uint dwReserved;
			
		}
    }
}
