/*
 * Carries one top-most flag to handlers, fixed when the arguments are constructed.
 */
using System;

namespace valdaNia.Engine.Logic
{
	public class TopMostEventArgs : EventArgs
	{
		private bool topmost;
		public TopMostEventArgs(bool topmost)
		{
			this.TopMost = topmost;
		}
		public Boolean TopMost { get{ return this.topmost; } private set{ this.topmost = value; } }
	}
}
