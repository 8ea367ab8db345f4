/*
 * Passes two read-only flags to handlers: whether to show the application and whether to show the
 * tray icon.
 */
using System;
namespace valdaNia.Core.Logic
{
	public class TrayCmdEventArgs : EventArgs
	{
		private bool _ShowApp;

		private bool _ShowTrayIcon;

		public TrayCmdEventArgs(bool showApp, bool showTrayIcon)
		{
			_ShowApp = showApp;
			_ShowTrayIcon = showTrayIcon;
		}

		public bool ShowApp
		{
			get
			{
				return _ShowApp;
			}
		}

		public bool ShowTrayIcon
		{
			get
			{
				return _ShowTrayIcon;
			}
		}
	}
}
