// The connector types this assembly names are the ones of the connector's type library, imported in
// Interop.IIMCONNECTORLib under their tlbimp names: the same interfaces, events and delegates.
global using IConnector = IIMCONNECTORLib.IConnector2;
global using IConnectorEvents = IIMCONNECTORLib._IConnectorEvents2_Event;
global using IConnectorEventsDispatcher = IIMCONNECTORLib._IConnectorEvents2;
global using OnCommandPendingEventHandler = IIMCONNECTORLib._IConnectorEvents2_OnCommandPendingEventHandler;
global using OnErrorEventHandler = IIMCONNECTORLib._IConnectorEvents2_OnErrorEventHandler;
