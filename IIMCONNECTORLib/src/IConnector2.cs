/*
 * Declares the dual COM interface that the connector class implements, with Start and
 * CompleteCommand at dispatch IDs 1 and 2. FDual lets callers bind either through the vtable or
 * through IDispatch, and every string argument is marshaled as a BSTR.
 */
using System;
using System.Runtime.InteropServices;
using ComTypes = System.Runtime.InteropServices.ComTypes;
using System.Runtime.CompilerServices;
#pragma warning disable 1591

namespace IIMCONNECTORLib {
    [ComImport]
    [Guid("22426708-FAE4-42C1-A819-910024F624C5")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IConnector2 {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        void CompleteCommand([In, MarshalAs(UnmanagedType.BStr)] string cookie, [In] int errCode, [In, MarshalAs(UnmanagedType.BStr)] string result);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void Start([In] bool allowAllToAccessPipe, [In, MarshalAs(UnmanagedType.BStr)] string pipeUuid, [In, MarshalAs(UnmanagedType.BStr)] string creatorUuid, [In] int hWndParent);
    }


}
