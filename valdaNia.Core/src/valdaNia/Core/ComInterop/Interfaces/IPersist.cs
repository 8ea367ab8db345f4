/*
 * Imports the COM interface that reports an object's class ID; a failed HRESULT throws.
 */
using System;
using System.Runtime.InteropServices;

namespace valdaNia.Core.ComInterop.Interfaces
{
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0000010c-0000-0000-C000-000000000046")]
    public interface IPersist
    {
        void GetClassID(out Guid pClassID);
    }
}
