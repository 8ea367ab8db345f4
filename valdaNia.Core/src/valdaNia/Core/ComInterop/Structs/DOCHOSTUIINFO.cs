/*
 * Lays out host UI info for COM in declaration order. The integers marshal as unsigned 32-bit
 * values and the two strings as UTF-16 pointers.
 */
using System.Runtime.InteropServices;

namespace valdaNia.Core.ComInterop.Structs
{
    [ComVisible(true)]
    public struct DOCHOSTUIINFO
    {
        [MarshalAs(UnmanagedType.U4)]
        public uint cbSize;

        [MarshalAs(UnmanagedType.U4)]
        public uint dwFlags;

        [MarshalAs(UnmanagedType.U4)]
        public uint dwDoubleClick;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string pchHostCss;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string pchHostNS;
    }
}
