/*
 * Imports an IUnknown-based COM interface whose one method passes a window handle, user name and
 * password as pointers by reference.
 */
using System;
using System.Runtime.InteropServices;

namespace valdaNia.TabbedBrowser.Interfaces {
    [ComImport]
    [ComVisible(true)]
    [Guid("79eac9d0-baf9-11ce-8c82-00aa004ba90b")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAuthenticate {
        /// <summary>
        /// PreserveSig returns the HRESULT as a plain int instead of throwing on failure.
        /// </summary>
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.I4)]
        int Authenticate(
            ref IntPtr phwnd,
            ref IntPtr pszUsername,
            ref IntPtr pszPassword);
    }
}
