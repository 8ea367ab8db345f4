/*
 * Carries two independent flags to tray-command handlers, whether to show the application and
 * whether to show the tray icon, both fixed at construction.
 */
using System;

namespace valdaNia.Engine.Logic
{
	public class TrayCmdEventArgs : EventArgs
	{
		private bool showApp;
		private bool showTrayIcon;
		public TrayCmdEventArgs(bool showApp, bool showTrayIcon)
		{
			this.ShowApp = showApp;
			this.ShowTrayIcon = showTrayIcon;
		}
		public Boolean ShowApp { get{ return this.showApp; } private set{ this.showApp = value; } }
		public Boolean ShowTrayIcon { get{ return this.showTrayIcon; } private set{ this.showTrayIcon = value; } }
	}
}
