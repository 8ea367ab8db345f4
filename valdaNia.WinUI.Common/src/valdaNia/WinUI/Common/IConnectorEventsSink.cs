/*
 * Window-backed receiver of pending-command notifications, each carrying its adapter, cookie,
 * command name and parameter.
 */
using System.Windows.Forms;
using valdaNia.WinUI.Common.Connector;

namespace valdaNia.WinUI.Common
{
	public interface IConnectorEventsSink : IWin32Window
	{
		void OnCommandPending(ConnectorComAdapter adapter, string cookie, string commandName, string param);
	}
}
