/*
 * Passes one read-only flag telling handlers whether recorder wait progress should be shown.
 */
using System;

namespace valdaNia.Core.Logic
{
	public class RecorderWaitProgressEventArgs : EventArgs
	{
		private bool _showProgress;

		public RecorderWaitProgressEventArgs(bool showProgress)
		{
			ShowProgress = showProgress;
		}

		public bool ShowProgress
		{
			get
			{
				return _showProgress;
			}
			private set
			{
				_showProgress = value;
			}
		}
	}
}
