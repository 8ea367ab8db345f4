using System;
using System.Runtime.InteropServices;

namespace valdaNia.Core.ComInterop.Interfaces
{
    /// <summary>
    /// This interface is used to provide information to an IE window when it wants to display a login dialog.
    /// </summary>
    [Guid("79EAC9D0-BAF9-11CE-8C82-00AA004BA90B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    [ComVisible(true)]
    public interface IAuthenticate
    {
        [return: MarshalAs(UnmanagedType.I4)]
        [PreserveSig()]
        int Authenticate(ref IntPtr phwnd, ref IntPtr pszUsername, ref IntPtr pszPassword);
    }
}
