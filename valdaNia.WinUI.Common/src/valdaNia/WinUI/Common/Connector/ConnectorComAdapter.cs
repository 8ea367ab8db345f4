/*
 * Wraps a connector COM object so a WinForms client can start it, answer its commands and release
 * it. Start creates the object through ConnectorFactory, subscribes to its command and error
 * events, then starts it with the caller's pipe and window arguments. Pending commands pass
 * through OnCommandPendingHandler to the sink given at construction, and CompleteCommand later
 * answers them by cookie. An APPEND command with a PLAYBACK parameter also raises AppEnd. Shutdown
 * releases the COM object, so CompleteCommand works only between Start and Shutdown.
 */
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace valdaNia.WinUI.Common.Connector
{
    public sealed class ConnectorComAdapter
    {
        private IConnectorEventsSink connectorEventSink;
        private IConnector connector;
        private IConnectorEvents connectorEvents;
        private EventHandler m_onAppEnd;

        public event EventHandler AppEnd
        {
            add
            {
                // Lock-free add: combine onto a snapshot and swap it in only if the field still
                // holds that snapshot, retrying when another thread changed it in between.
                EventHandler eventHandler = this.m_onAppEnd;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.m_onAppEnd, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                // Same compare-and-swap loop as add, removing instead of combining; removing a
                // handler that was never added leaves the list unchanged.
                EventHandler eventHandler = this.m_onAppEnd;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.m_onAppEnd, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        public ConnectorComAdapter(IConnectorEventsSink sink)
        {
            connectorEventSink = sink;
        }

        public void Start(bool allowAllToAccessPipe, string pipeUuid, string creatorUuid, int hWndParent)
        {
            try
            {
                connector = (IConnector)ConnectorFactory.Create();
            }
            catch (COMException ex)
            {
                // Only this COM error code becomes a ConnectorException; any other COMException is
                // rethrown unchanged with its stack.
                if (ex.ErrorCode == -2147221164)
                {
                    throw new ConnectorException(ex.Message);
                }
                else
                {
                    throw;
                }
            }

            // ConnectorFactory returns null when activation fails, and Start then returns quietly
            // without subscribing or starting anything.
            if (connector == null)
            {
                return;
            }

            connectorEvents = (IConnectorEvents)connector;
            connectorEvents.OnCommandPending += OnCommandPendingHandler;
            connectorEvents.OnError += OnConnectorErrorHandler;
            try
            {
                connector.Start(allowAllToAccessPipe, pipeUuid, creatorUuid, hWndParent);
            }
            catch (Exception)
            {
                // Any failure from the native start is logged and replaced by a ConnectorException
                // with the localized message; the handlers subscribed above stay attached.
                string connectorStartupFailureMessage = LangResource.CONS_E_CONNECTOR_STARTUP_FAILURE;
                Logger.WriteLog(connectorStartupFailureMessage);
                throw new ConnectorException(connectorStartupFailureMessage);
            }
        }

        public void CompleteCommand(string cookie, int errCode, string result)
        {
            // Needs a successful Start, because connector is null before it and after Shutdown.
            connector.CompleteCommand(cookie, errCode, result);

        }

        public void Shutdown()
        {
            if (connector != null)
            {
                // Releases all runtime-callable-wrapper references at once, and clearing the field
                // makes a second Shutdown do nothing.
                Marshal.FinalReleaseComObject(connector);
                connector = null;
            }
        }

        private void RaiseAppEnd()
        {
            if (m_onAppEnd != null)
            {
                m_onAppEnd(this, new EventArgs());
            }
        }

        private void OnCommandPendingHandler(string cookie, string command, string parameter)
        {
            // Example: ("append", "Playback") matches case-insensitively, so the sink receives
            // "APPENDPLAY", and AppEnd is raised once the sink returns.
            if (StringUtils.EqualsNoCase(command, "APPEND") && StringUtils.EqualsNoCase(parameter, "PLAYBACK"))
            {
                command = "APPENDPLAY";
            }

            connectorEventSink.OnCommandPending(this, cookie, command, parameter);

            if (StringUtils.EqualsNoCase(command, "APPENDPLAY"))
            {
                RaiseAppEnd();
            }
        }

        private void OnConnectorErrorHandler(int hres, string description, string file, int line)
        {

        }
    }
}
