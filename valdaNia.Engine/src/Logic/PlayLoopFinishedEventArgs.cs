/*
 * Reports to handlers a Macro together with an integer loop count when a play loop finishes. Both
 * values are fixed at construction.
 */
using System;
using valdaNia.Engine.Entities;

namespace valdaNia.Engine.Logic
{
	public class PlayLoopFinishedEventArgs : EventArgs
	{
		private Macro macro;
		private int loopCount;
		public PlayLoopFinishedEventArgs(Macro macro, int loopCount)
		{
			this.Macro = macro;
			this.LoopCount = loopCount;
		}

		public Macro Macro { get{ return this.macro; } private set{ this.macro = value; } }
		public int LoopCount { get{ return this.loopCount; } private set{ this.loopCount = value; } }
	}
}
