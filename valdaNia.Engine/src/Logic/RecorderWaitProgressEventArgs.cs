/*
 * Tells recorder wait-progress handlers only whether progress should be shown, as one flag fixed
 * at construction.
 */
using System;

namespace valdaNia.Engine.Logic
{
	public class RecorderWaitProgressEventArgs : EventArgs
	{
		private bool showProgress;
		public RecorderWaitProgressEventArgs(bool showProgress)
		{
			this.ShowProgress = showProgress;
		}

		public Boolean ShowProgress { get{ return this.showProgress; } private set{ this.showProgress = value; } }
	}
}
