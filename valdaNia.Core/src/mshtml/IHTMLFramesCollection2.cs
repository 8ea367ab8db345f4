/*
 * Gets a frame from a window's frames collection by a VARIANT index, passed by reference. The
 * result comes back as a VARIANT, so callers must cast it to the interface they need.
 */
#pragma warning disable 108

using System.Reflection;

namespace mshtml
{
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("332C4426-26CB-11D0-B483-00C04FD90119")]
    [DefaultMember("item")]
    public interface IHTMLFramesCollection2
    {
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object item([In, MarshalAs(UnmanagedType.Struct)] ref object pvarIndex);
    }
}
