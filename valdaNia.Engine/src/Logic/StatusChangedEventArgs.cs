/*
 * Delivers a status text string to handlers; it is stored as given at construction and is
 * read-only afterwards.
 */
using System;

namespace valdaNia.Engine.Logic
{
	public class StatusChangedEventArgs : EventArgs
	{
		private String statusText;
		public StatusChangedEventArgs(String statusText)
		{
			this.StatusText = statusText;
		}
		public String StatusText { get{ return this.statusText; } private set{ this.statusText = value; } }
	}
}
