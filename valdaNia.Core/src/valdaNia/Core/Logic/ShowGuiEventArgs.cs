/*
 * Passes one read-only flag telling handlers whether the GUI should be shown.
 */
using System;

namespace valdaNia.Core.Logic
{
	public class ShowGuiEventArgs : EventArgs
	{
		private bool _showGui;

		public ShowGuiEventArgs(bool showGui)
		{
			ShowGui = showGui;
		}

		public bool ShowGui
		{
			get
			{
				return _showGui;
			}
			private set
			{
				_showGui = value;
			}
		}
	}
}
