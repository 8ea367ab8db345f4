/*
 * Connects managed event handlers to the connector's COM connection point. The first add runs
 * Init, which finds the connection point on the weakly held container and creates the sink list.
 * Each add then advises a new sink helper and records its cookie. Remove drops the first sink
 * whose delegate equals the handler and unadvises it; if that was the last sink, the connection
 * point is released, so a later add runs Init again. Dispose unadvises all remaining sinks. Add,
 * remove and Dispose all lock on the provider, so they never interleave.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Collections;
using IIMCONNECTORLib;

namespace IIMCONNECTORLib
{
    // Helper to manage coclass event source interface.
    internal sealed class _IConnectorEvents2_EventProvider 
        : _IConnectorEvents2_Event, IDisposable 
    {
        /// <summary>
        /// Held weakly so this provider does not keep the COM container alive; Init reads Target
        /// each time it runs.
        /// </summary>
        private WeakReference m_wkConnectionPointContainer;
        /// <summary>
        /// Holds one sink helper per added handler, in add order. It is null until Init runs and
        /// again after the last remove or after Dispose.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;
    
        private void Init ()
        {
            IConnectionPoint tmpConnectionPoint = null;
            IConnectionPointContainer connectionPointContainer = (IConnectionPointContainer)m_wkConnectionPointContainer.Target;
            // The interface ID is built from a 16-byte array; FindConnectionPoint returns the
            // connection point the container registers for it.
            Guid tmp = new Guid(new Byte[] { 0xd4, 0xe5, 0xcb, 0x2c, 0x25, 0x73, 0x84, 0x4c, 0xac, 0x26, 0x70, 0x64, 0xca, 0x8f, 0x9b, 0xf5 });
            connectionPointContainer.FindConnectionPoint(ref tmp, out tmpConnectionPoint);
            m_ConnectionPoint = tmpConnectionPoint;
            m_aEventSinkHelpers = new ArrayList();
        }

        // Adds a new delegate to the list of sinks that are to be fired.
        public void add_OnCommandPending (_IConnectorEvents2_OnCommandPendingEventHandler handler)
        {
            lock(this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // Each handler gets its own sink and its own Advise call, so adding the same
                // handler twice makes two connections and two callbacks per event.
                _IConnectorEvents2_SinkHelper eventSink = new _IConnectorEvents2_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(eventSink, out cookie);
                // The cookie is kept on the sink because Unadvise needs it later to break exactly
                // this connection.
                eventSink.m_dwCookie = cookie;
                eventSink.m_OnCommandPendingDelegate = handler;
                m_aEventSinkHelpers.Add(eventSink);
            }
        }

        // Removes a new delegate to the list of sinks that are to be fired.
        public void remove_OnCommandPending (_IConnectorEvents2_OnCommandPendingEventHandler handler)
        {
            lock(this)
            {
                if (m_aEventSinkHelpers == null)
                {
                    return;
                }
                int index;
                int count = m_aEventSinkHelpers.Count;
                for ( index = 0; index < count; index++ )
                {
                    _IConnectorEvents2_SinkHelper eventSink = (_IConnectorEvents2_SinkHelper)m_aEventSinkHelpers[index];
                    // Delegate.Equals compares target and method, so a new delegate built from the
                    // same method on the same object matches; only the first match is removed.
                    if ( (eventSink.m_OnCommandPendingDelegate != null) && (eventSink.m_OnCommandPendingDelegate.Equals( handler)) )
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(eventSink.m_dwCookie); // may throw exception if connection is dead, but the delegate has been removed already
                        // count was read before RemoveAt, so a count of 1 means the list is now
                        // empty. With three sinks, count is 3 and the connection point stays open
                        // for the other two.
                        if (count <= 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        // Leaving right after RemoveAt keeps the loop, whose bound was fixed
                        // before the list shrank, from indexing past its end.
                        break;
    }
    }
            }
        }
    
        // Adds a new delegate to the list of sinks that are to be fired.
        public void add_OnError (_IConnectorEvents2_OnErrorEventHandler handler)
        {
            lock(this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IConnectorEvents2_SinkHelper eventSink = new _IConnectorEvents2_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(eventSink, out cookie);
                eventSink.m_dwCookie = cookie;
                eventSink.m_OnErrorDelegate = handler;
                m_aEventSinkHelpers.Add(eventSink);
            }
        }

        // Removes a new delegate to the list of sinks that are to be fired.
        public void remove_OnError (_IConnectorEvents2_OnErrorEventHandler handler)
        {
            lock(this)
            {
                if (m_aEventSinkHelpers == null)
                {
                    return;
                }
                int index;
                int count = m_aEventSinkHelpers.Count;
                for ( index = 0; index < count; index++ )
                {
                    _IConnectorEvents2_SinkHelper eventSink = (_IConnectorEvents2_SinkHelper)m_aEventSinkHelpers[index];
                    // Sinks created for OnCommandPending have a null m_OnErrorDelegate and are
                    // skipped here.
                    if ( (eventSink.m_OnErrorDelegate != null) && (eventSink.m_OnErrorDelegate.Equals( handler)) )
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(eventSink.m_dwCookie); // may throw exception if connection is dead, but the delegate has been removed already
                        if (count <= 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
    }
    }
            }
        }
    
        /// <summary>
        /// Explicit accessors route += and -= on the interface's events to the add and remove
        /// methods above.
        /// </summary>
        event _IConnectorEvents2_OnCommandPendingEventHandler _IConnectorEvents2_Event.OnCommandPending { add { add_OnCommandPending(value); } remove { remove_OnCommandPending(value); } }
        event _IConnectorEvents2_OnErrorEventHandler _IConnectorEvents2_Event.OnError { add { add_OnError(value); } remove { remove_OnError(value); } }

        // Constructor.
        public _IConnectorEvents2_EventProvider ( Object container )
        {
            // The cast throws InvalidCastException at construction if the container is not an
            // IConnectionPointContainer.
            m_wkConnectionPointContainer = new WeakReference((IConnectionPointContainer)container);
        }
        
        // Dispose.
        public void Dispose ()
        {
            lock(this)
            {
                // A null connection point means Init never ran or the last sink was already
                // removed, so there is nothing to undo. Both fields are set and cleared together,
                // so the list is not null here.
                if (m_ConnectionPoint != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _IConnectorEvents2_SinkHelper eventSink = (_IConnectorEvents2_SinkHelper)m_aEventSinkHelpers[index];
                        try
                        {
                            m_ConnectionPoint.Unadvise(eventSink.m_dwCookie);
                        }
                        catch (Exception)
                        {
                            // The connection may already be dead; continue with the remaining sinks.
                        }
                    }
                    Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
            GC.SuppressFinalize(this);
        }
    
    }// end of class _IConnectorEvents2_EventProvider
}
