using System.Runtime.InteropServices;

namespace IIMCONNECTORLib {
    /// <summary>
    /// Coclass interface of the type library: IConnector2 with the event interface; creating it
    /// creates ConnectorClass.
    /// </summary>
    [ComImport]
    [Guid("22426708-FAE4-42C1-A819-910024F624C5")]
    [CoClass(typeof(ConnectorClass))]
    public interface Connector : IConnector2, _IConnectorEvents2_Event {
    }

    /// <summary>
    /// Event interface of the coclass: the events of _IConnectorEvents2 as .NET events, added and
    /// removed by _IConnectorEvents2_EventProvider.
    /// </summary>
    [ComVisible(false)]
    [ComEventInterface(typeof(_IConnectorEvents2), typeof(_IConnectorEvents2_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _IConnectorEvents2_Event {
        event _IConnectorEvents2_OnCommandPendingEventHandler OnCommandPending;
        event _IConnectorEvents2_OnErrorEventHandler OnError;
    }
}
