/*
 * Tells handlers whether to show wait progress and gives the current and maximum wait times in
 * milliseconds; all three values are fixed at construction.
 */
using System;

namespace valdaNia.Core.Logic
{
	public class PlayerWaitProgressEventArgs : EventArgs
	{
		private bool _showProgress;
		private int _waitTimeMs;
		private int _maxWaitTimeMs;

		/// <summary>
		/// No checks are made, so WaitTimeMs may exceed MaxWaitTimeMs, and either may be zero or
		/// negative.
		/// </summary>
		public PlayerWaitProgressEventArgs(bool showProgress, int waitTimeMs, int maxWaitTimeMs)
		{
			ShowProgress = showProgress;
			WaitTimeMs = waitTimeMs;
			MaxWaitTimeMs = maxWaitTimeMs;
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

		public int WaitTimeMs
		{
			get
			{
				return _waitTimeMs;
			}
			private set
			{
				_waitTimeMs = value;
			}
		}

		public int MaxWaitTimeMs
		{
			get
			{
				return _maxWaitTimeMs;
			}
			private set
			{
				_maxWaitTimeMs = value;
			}
		}
	}
}
