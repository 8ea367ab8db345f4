/*
 * Passes one flag telling handlers whether dialogs should be shown as tabs; it cannot change after
 * construction.
 */
using System;

namespace valdaNia.Engine.Logic
{
	public class ShowDialogsAsTabsEventArgs : EventArgs
	{
		private bool showDialogsAsTabs;
		public ShowDialogsAsTabsEventArgs(bool showDialogsAsTabs)
		{
			this.ShowDialogsAsTabs = showDialogsAsTabs;
		}
		public Boolean ShowDialogsAsTabs { get{ return this.showDialogsAsTabs; } private set{ this.showDialogsAsTabs = value; } }
	}
}
