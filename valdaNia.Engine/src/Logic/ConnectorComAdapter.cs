/*
 * Wraps a COM connector object for the macro engine. Each pending command is passed to the sink
 * given to the constructor, with this adapter as sender. The app-end event is raised when the
 * command is, or is rewritten to, Exit. Shutdown releases the COM object.
 */
using System;
using System.Runtime.InteropServices;
using IIMCONNECTORLib;
using valdaNia.Engine.Helpers;
using valdaNia.Utils.Helpers;

namespace valdaNia.Engine.Logic
{
    public sealed class ConnectorComAdapter
    {
        #region Private fields

        /// <summary>
        /// Sink that receives every pending command, with this adapter passed as the sender.
        /// </summary>
        private IConnectorEventsSink m_IConnectorEventsSinkAdapter;

        #endregion

        #region Special

		public ConnectorComAdapter(IConnectorEventsSink sink)
        {
            m_IConnectorEventsSinkAdapter = sink;
        }

        #endregion

        #region Public methods

        #region Events

        public event EventHandler AppEnd;

        #endregion

        public void Shutdown()
        {
            if (m_connectorCom != null)
            {
                // FinalReleaseComObject drops all runtime-callable-wrapper references at once.
                // Setting the field to null makes a second Shutdown call do nothing.
                Marshal.FinalReleaseComObject(m_connectorCom);
                m_connectorCom = null;
            }
        }

        #endregion

        #region _IConnector Event Handling

        private IConnector2 m_connectorCom;

		/// <summary>
		/// Calls through m_connectorCom directly, so it needs a live connector; after Shutdown the
		/// field is null.
		/// </summary>
		public void CompleteCommand(string cookie, int errCode, string result)
        {
            m_connectorCom.CompleteCommand(cookie, errCode, result);
        }

		private void OnAppEnd()
        {
            if (AppEnd != null)
                AppEnd(this, new EventArgs());
        }

        private void connector_OnCommandPending(
            string cookie, string command, string macroUrl)
        {
            // An Install request for the URL "library.io.macro" is rewritten to Exit before the
            // sink sees it. The app-end event then follows as well.
            if (StringUtils.EqualsNoCase(command, CmdlineMacros.Install))
            {
                if (StringUtils.EqualsNoCase(macroUrl, "library.io.macro"))
                    command = "Exit";
            }

            m_IConnectorEventsSinkAdapter.OnCommandPending(this, cookie, command, macroUrl);

            // Tests the possibly rewritten command, and only after the sink has handled it, so the
            // sink is notified before AppEnd fires.
            if (StringUtils.EqualsNoCase(command, "Exit"))
                OnAppEnd();
        }

        private void connector_OnKeyboardEvent(
            int keyCode, string keyName, string cmdLine, int ctrlKey)
        {
            Logger.WriteDebug(
                "IMCONN; KEY: [code={0}; name={1}; cmd={2}; ctrl={3}]",
                keyCode, keyName, cmdLine, ctrlKey);
        }

        #endregion
    }
}
