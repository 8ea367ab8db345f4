/*
 * Carries a status text string to handlers; the string is stored as given, including null.
 */
using System;

namespace valdaNia.Core.Logic
{
	public class StatusChangedEventArgs : EventArgs
	{
		private string _statusText;

		public StatusChangedEventArgs(string statusText)
		{
			_statusText = statusText;
		}

		public string StatusText
		{
			get
			{
				return _statusText;
			}
		}
	}
}
