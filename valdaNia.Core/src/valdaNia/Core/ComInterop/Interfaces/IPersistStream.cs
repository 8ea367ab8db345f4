/*
 * Imports the COM stream persistence interface, with the IPersist method repeated first to keep
 * vtable order. Failed HRESULTs throw because PreserveSig is absent.
 */
using System;
using System.Runtime.InteropServices;

namespace valdaNia.Core.ComInterop.Interfaces
{
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("00000109-0000-0000-C000-000000000046")]
    public interface IPersistStream
    {
        void GetClassID(out Guid pClassID);

        void IsDirty();

        void Load([In, MarshalAs(UnmanagedType.Interface)] object pStm);

        void Save([In, MarshalAs(UnmanagedType.Interface)] object pStm, [In] bool fClearDirty);

        void GetSizeMax(out ulong pcbSize);
    }
}
