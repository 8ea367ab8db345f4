/*
 * Passes a single flag, fixed at construction, saying whether dialogs should be shown as tabs.
 */
using System;

namespace valdaNia.Core.Logic
{
	public class ShowDialogsAsTabsEventArgs : EventArgs
	{
		private bool _showDialogsAsTabs;

		public ShowDialogsAsTabsEventArgs(bool showDialogsAsTabs)
		{
			_showDialogsAsTabs = showDialogsAsTabs;
		}

		public bool ShowDialogsAsTabs
		{
			get
			{
				return _showDialogsAsTabs;
			}
		}
	}
}
