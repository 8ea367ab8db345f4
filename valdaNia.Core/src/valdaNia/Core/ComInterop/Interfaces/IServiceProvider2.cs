/*
 * Declares the same COM interface ID as IServiceProvider but returns the service as a raw pointer,
 * so the caller owns that reference and must release it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace valdaNia.Core.ComInterop.Interfaces
{
    [ComVisible(true), ComImport, Guid("6d5140c1-7436-11ce-8034-00aa006009fa"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IServiceProvider2
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
        int QueryService([In] ref Guid guidService, [In] ref Guid riid, out nint ppvObject);
    }
}
