/*
 * Makes a creatable COM object usable from managed code. CompleteCommand and Start are extern, so
 * the runtime forwards each call to the COM object by its dispatch ID. OnCommandPending and
 * OnError are raised through the event source interface named in ComSourceInterfaces.
 */
using System;
using System.Runtime.InteropServices;
using ComTypes = System.Runtime.InteropServices.ComTypes;
using System.Runtime.CompilerServices;
#pragma warning disable 1591

namespace IIMCONNECTORLib {
    /// <summary>
    /// The Guid is the class ID used to create the COM object. ClassInterfaceType.None generates no
    /// extra class interface, so callers reach the members through the interfaces it implements.
    /// </summary>
    [ComImport]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [Guid("C7B5E420-E739-4BCA-888B-349B390EBA3E")]
    [ComSourceInterfaces("IIMCONNECTORLib._IConnectorEvents2\0\0")]
    public class ConnectorClass : IConnector2, Connector, _IConnectorEvents2_Event {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public extern virtual void CompleteCommand([In, MarshalAs(UnmanagedType.BStr)] string cookie, [In] int errCode, [In, MarshalAs(UnmanagedType.BStr)] string result);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public extern virtual void Start([In] bool allowAllToAccessPipe, [In, MarshalAs(UnmanagedType.BStr)] string pipeUuid, [In, MarshalAs(UnmanagedType.BStr)] string creatorUuid, [In] int hWndParent);
        public virtual extern event _IConnectorEvents2_OnCommandPendingEventHandler OnCommandPending;
        public virtual extern event _IConnectorEvents2_OnErrorEventHandler OnError;
    }


}
