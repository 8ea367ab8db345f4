/*
 * Defines the outgoing interface on which the connector calls back, invoked through IDispatch with
 * IDs 1 and 2, plus the two delegate types that managed handlers must match.
 * _IConnectorEvents2_SinkHelper implements this interface and forwards each callback to one of
 * these delegates.
 */
using System;
using System.Runtime.InteropServices;
using ComTypes = System.Runtime.InteropServices.ComTypes;
using System.Runtime.CompilerServices;
#pragma warning disable 1591

namespace IIMCONNECTORLib {
    [ComVisible(false)]
    public delegate void _IConnectorEvents2_OnCommandPendingEventHandler([MarshalAs(UnmanagedType.BStr)][In] string cookie, [MarshalAs(UnmanagedType.BStr)][In] string commandName, [MarshalAs(UnmanagedType.BStr)][In] string param);
    [ComVisible(false)]
    public delegate void _IConnectorEvents2_OnErrorEventHandler([In] int hres, [MarshalAs(UnmanagedType.BStr)][In] string description, [MarshalAs(UnmanagedType.BStr)][In] string file, [In] int line);
    /// <summary>
    /// InterfaceIsIDispatch means the source invokes the sink by dispatch ID, so these DispId
    /// values must match the source's numbering.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [Guid("2CCBE5D4-7325-4C84-AC26-7064CA8F9BF5")]
    public interface _IConnectorEvents2 {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        void OnCommandPending([MarshalAs(UnmanagedType.BStr)] string cookie, [MarshalAs(UnmanagedType.BStr)] string commandName, [MarshalAs(UnmanagedType.BStr)] string param);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void OnError([In] int hres, [MarshalAs(UnmanagedType.BStr)][In] string description, [MarshalAs(UnmanagedType.BStr)][In] string file, [In] int line);
    }


}
