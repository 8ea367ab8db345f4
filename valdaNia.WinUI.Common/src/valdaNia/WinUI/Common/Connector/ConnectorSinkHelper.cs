/*
 * Exposes only IConnectorEventsDispatcher to COM, with no class interface, and forwards each
 * incoming callback to the matching public delegate, dropping it silently when that delegate is
 * unset.
 */
using System.Runtime.InteropServices;

namespace valdaNia.WinUI.Common.Connector
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public sealed class ConnectorSinkHelper : IConnectorEventsDispatcher
    {
        public OnCommandPendingEventHandler OnCommandPendingDelegate = null;
        public OnErrorEventHandler OnErrorDelegate = null;
        public int Cookie = 0;

        internal ConnectorSinkHelper() { }

        public void OnCommandPending(string cookie, string command, string parameter)
        {
            // Copying the delegate first stops a concurrent reset to null between the check and
            // the call from throwing; OnError does the same.
            OnCommandPendingEventHandler onCommandPendingDelegate = this.OnCommandPendingDelegate;
            if (onCommandPendingDelegate == null) return;
            onCommandPendingDelegate(cookie, command, parameter);
        }

        public void OnError(int hres, string description, string file, int line)
        {
            OnErrorEventHandler onErrorDelegate = this.OnErrorDelegate;
            if (onErrorDelegate == null) return;
            onErrorDelegate(hres, description, file, line);
        }
    }
}
