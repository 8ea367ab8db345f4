/*
 * Passes one read-only TopMost flag, given at construction, to event handlers.
 */
using System;
namespace valdaNia.Core.Logic
{
	public class TopMostEventArgs : EventArgs
	{
		private bool _TopMost;

		public TopMostEventArgs(bool topmost)
		{
			_TopMost = topmost;
		}

		public bool TopMost
		{
			get
			{
				return _TopMost;
			}
		}
	}
}
