/*
 * Carries player wait progress to handlers: a flag for whether progress is shown, plus a wait time
 * and a maximum wait time, both integer milliseconds by name.
 */
using System;

namespace valdaNia.Engine.Logic
{
	public class PlayerWaitProgressEventArgs : EventArgs
	{
		private bool showProgress;
		private int waitTimeMs;
		private int maxWaitTimeMs;
		/// <summary>
		/// No check ties waitTimeMs to maxWaitTimeMs, so handlers get the values exactly as passed.
		/// </summary>
		public PlayerWaitProgressEventArgs(bool showProgress, int waitTimeMs, int maxWaitTimeMs)
		{
			this.ShowProgress = showProgress;
			this.WaitTimeMs = waitTimeMs;
			this.MaxWaitTimeMs = maxWaitTimeMs;
		}

		public Boolean ShowProgress { get{ return this.showProgress; } private set{ this.showProgress = value; } }
		public int WaitTimeMs { get{ return this.waitTimeMs; } private set{ this.waitTimeMs = value; } }
		public int MaxWaitTimeMs { get{ return this.maxWaitTimeMs; } private set{ this.maxWaitTimeMs = value; } }
	}
}
