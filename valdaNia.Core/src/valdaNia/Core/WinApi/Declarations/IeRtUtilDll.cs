/*
 * P/Invoke declarations for IERtUtil.dll, plus a lazily built managed copy of the tab-window
 * exports structure that it returns.
 */
using System;
using System.Runtime.InteropServices;
using valdaNia.Core.WinAPI.Structs;

namespace valdaNia.Core.WinApi.Declarations
{
        public static class IeRtUtilDll
        {
                private static IETabWindowExports mTabWindowExports;

                [DllImport("IERtUtil.dll",
                        ExactSpelling = true,
                        CharSet = CharSet.Unicode,
                        SetLastError = true)]
                public static extern IntPtr IEGetProcessModule();

                [DllImport("IERtUtil.dll",
                        ExactSpelling = true,
                        CharSet = CharSet.Unicode,
                        SetLastError = true)]
                public static extern IntPtr IEGetTabWindowExports();

                /// <summary>
                /// The first read calls IEGetTabWindowExports and copies the native memory into a
                /// new IETabWindowExports. Every later read returns that cached instance without
                /// calling native code again.
                /// </summary>
                public static IETabWindowExports IETabWindowExports
                {
                        get
                        {
                                if (mTabWindowExports == null)
                                {
                                        var nativeMem = IEGetTabWindowExports();
                                        mTabWindowExports = new IETabWindowExports();
                                        // This overload fills an existing object, which requires
                                        // IETabWindowExports to be a class with sequential or
                                        // explicit layout.
                                        Marshal.PtrToStructure(nativeMem, mTabWindowExports);
                                }

                                return mTabWindowExports;
                        }
                }
        }
}
