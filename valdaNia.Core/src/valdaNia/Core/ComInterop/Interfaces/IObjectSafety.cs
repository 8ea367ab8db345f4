/*
 * Imports a COM interface for reading and setting safety options per interface ID. PreserveSig
 * returns each HRESULT as an int instead of throwing, and the option masks marshal as unsigned
 * 32-bit values.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace valdaNia.Core.ComInterop.Interfaces
{
    [ComImport, Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IObjectSafety
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetInterfaceSafetyOptions(ref Guid riid, [MarshalAs(UnmanagedType.U4)] ref int pdwSupportedOptions, [MarshalAs(UnmanagedType.U4)] ref int pdwEnabledOptions);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetInterfaceSafetyOptions(ref Guid riid, [MarshalAs(UnmanagedType.U4)] int dwOptionSetMask, [MarshalAs(UnmanagedType.U4)] int dwEnabledOptions);
    }
}
