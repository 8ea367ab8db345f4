/*
 * Bridges a COM connection-point container to .NET events, so that subscribing to OnCommandPending
 * or OnError registers a callback with the COM source. Each add finds the connection point if none
 * is held, creates a new ConnectorSinkHelper carrying one delegate, advises it and keeps it
 * together with its cookie. Each remove looks up the first helper whose delegate equals the
 * handler, unadvises it and drops it. When the last helper goes, both the connection point and the
 * helper list are cleared, so the next add looks the connection point up again. Dispose unadvises
 * every helper still in the list.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices.ComTypes;
using valdaNia.WinUI.Common.Connector;

internal sealed class ConnectorEventSink : IConnectorEvents, IDisposable
{
    /// <summary>
    /// Set once from the constructor argument; the cast fails at construction if the object does
    /// not implement IConnectionPointContainer.
    /// </summary>
    private IConnectionPointContainer _connectorPointContainer;

    private IConnectionPoint _connectionPoint;

    /// <summary>
    /// One ConnectorSinkHelper per subscription; each holds the cookie returned by Advise, which is
    /// needed to unadvise it later.
    /// </summary>
    private ArrayList _connectorSinkHelpers;

    public ConnectorEventSink(object thingy)
    {
        _connectorPointContainer = (IConnectionPointContainer)thingy;
    }

    /// <summary>
    /// Always replaces the helper list with an empty one, so it must only run while no helpers are
    /// advised.
    /// </summary>
    private void EnsureConnectionPoint()
    {
        Guid guid = typeof(IConnectorEventsDispatcher).GUID;
        _connectorPointContainer.FindConnectionPoint(ref guid, out var aConnectionPoint);
        _connectionPoint = aConnectionPoint;
        _connectorSinkHelpers = new ArrayList();
    }

    public void Dispose()
    {
        Unadvise();
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Returns at once if no connection point was ever found or all handlers were already removed.
    /// </summary>
    private void Unadvise()
    {
        if (_connectionPoint == null)
        {
            return;
        }
        lock (this)
        {
            try
            {
                // An exception from any Unadvise call ends the loop and is caught, so Dispose
                // itself does not throw.
                for (int i = 0; i < _connectorSinkHelpers.Count; i++)
                {
                    ConnectorSinkHelper connectorSinkHelper = (ConnectorSinkHelper)_connectorSinkHelpers[i];
                    _connectionPoint.Unadvise(connectorSinkHelper.Cookie);
                }
            }
            catch (Exception)
            {
            }
        }
    }

    public event OnCommandPendingEventHandler OnCommandPending
    {
        add
        {
            lock (this)
            {
                // Lazily finds the connection point on the first subscription, or the first one
                // after every handler was removed.
                if (_connectionPoint == null)
                {
                    EnsureConnectionPoint();
                }
                ConnectorSinkHelper connectorSinkHelper = new ConnectorSinkHelper();
                // Each handler gets its own advise and cookie, so adding the same handler twice
                // registers two separate callbacks.
                _connectionPoint.Advise(connectorSinkHelper, out connectorSinkHelper.Cookie);
                connectorSinkHelper.OnCommandPendingDelegate = value;
                _connectorSinkHelpers.Add(connectorSinkHelper);
            }
        }
        remove
        {
            lock (this)
            {
                for (int i = 0; i < _connectorSinkHelpers.Count; i++)
                {
                    ConnectorSinkHelper connectorSinkHelper = (ConnectorSinkHelper)_connectorSinkHelpers[i];
                    // Only a helper of this event kind matches, since helpers created by the other
                    // event leave this delegate null.
                    if (connectorSinkHelper.OnCommandPendingDelegate != null && connectorSinkHelper.OnCommandPendingDelegate.Equals(value))
                    {
                        _connectorSinkHelpers.RemoveAt(i);
                        _connectionPoint.Unadvise(connectorSinkHelper.Cookie);
                        // Clearing both fields here makes the next add call EnsureConnectionPoint
                        // again.
                        if (_connectorSinkHelpers.Count == 0)
                        {
                            _connectionPoint = null;
                            _connectorSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Mirrors OnCommandPending, but stores the handler in the helper's OnErrorDelegate field
    /// instead.
    /// </summary>
    public event OnErrorEventHandler OnError
    {
        add
        {
            lock (this)
            {
                if (_connectionPoint == null)
                {
                    EnsureConnectionPoint();
                }
                ConnectorSinkHelper connectorSinkHelper = new ConnectorSinkHelper();
                _connectionPoint.Advise(connectorSinkHelper, out connectorSinkHelper.Cookie);
                connectorSinkHelper.OnErrorDelegate = value;
                _connectorSinkHelpers.Add(connectorSinkHelper);
            }
        }
        remove
        {
            lock (this)
            {
                for (int i = 0; i < _connectorSinkHelpers.Count; i++)
                {
                    ConnectorSinkHelper connectorSinkHelper = (ConnectorSinkHelper)_connectorSinkHelpers[i];
                    if (connectorSinkHelper.OnErrorDelegate != null && connectorSinkHelper.OnErrorDelegate.Equals(value))
                    {
                        _connectorSinkHelpers.RemoveAt(i);
                        _connectionPoint.Unadvise(connectorSinkHelper.Cookie);
                        if (_connectorSinkHelpers.Count == 0)
                        {
                            _connectionPoint = null;
                            _connectorSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }
    }
}
