/*
 * Pairs a command ID with its flags; QueryStatus fills cmdf in place.
 */
using System.Runtime.InteropServices;

namespace valdaNia.Core.ComInterop.Structs
{
    [ComVisible(true)]
    public struct OLECMD
    {
        [MarshalAs(UnmanagedType.U4)]
        public uint cmdID;

        [MarshalAs(UnmanagedType.U4)]
        public uint cmdf;
    }
}
