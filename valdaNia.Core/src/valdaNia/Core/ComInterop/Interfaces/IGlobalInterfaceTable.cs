using System;
using System.Runtime.InteropServices;

namespace valdaNia.Core.ComInterop.Interfaces
{
    /// <summary>
    /// The COM global interface table: one thread registers an interface pointer, another gets
    /// its own proxy to it by the cookie (the sidebar reaches the browser of another thread so).
    /// Failures are thrown as COMException.
    /// </summary>
    [ComImport, Guid("00000146-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGlobalInterfaceTable
    {
        void RegisterInterfaceInGlobal([MarshalAs(UnmanagedType.IUnknown)] object pUnk, ref Guid riid, out uint pdwCookie);

        void RevokeInterfaceFromGlobal(uint dwCookie);

        void GetInterfaceFromGlobal(uint dwCookie, ref Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);
    }
}

namespace valdaNia.Core.ComInterop
{
    /// <summary>
    /// The system's global interface table object (CLSID_StdGlobalInterfaceTable).
    /// </summary>
    [ComImport, Guid("00000323-0000-0000-C000-000000000046")]
    public class StdGlobalInterfaceTable
    {
    }
}
