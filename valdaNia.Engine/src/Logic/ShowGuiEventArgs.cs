/*
 * Carries a single show-GUI flag to handlers, set only by the constructor.
 */
using System;

namespace valdaNia.Engine.Logic
{
	public class ShowGuiEventArgs : EventArgs
	{
		private bool showGui;
		public ShowGuiEventArgs(bool showGui)
		{
			this.ShowGui = showGui;
		}
		public Boolean ShowGui { get{ return this.showGui; } private set{ this.showGui = value; } }
	}
}
