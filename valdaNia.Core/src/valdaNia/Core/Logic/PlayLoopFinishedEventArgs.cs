/*
 * Reports a finished play loop to handlers, carrying the Macro and an int loop count; the
 * constructor fixes both.
 */
using System;

using valdaNia.Core.Entities;

namespace valdaNia.Core.Logic
{
	public class PlayLoopFinishedEventArgs : EventArgs
	{
		private Macro _macro;
		private int _loopCount;

		/// <summary>
		/// LoopCount is stored as given, with no range check.
		/// </summary>
		public PlayLoopFinishedEventArgs(Macro macro, int loopCount)
		{
			Macro = macro;
			LoopCount = loopCount;
		}

		public Macro Macro
		{
			get
			{
				return _macro;
			}
			private set
			{
				_macro = value;
			}
		}

		public int LoopCount
		{
			get
			{
				return _loopCount;
			}
			private set
			{
				_loopCount = value;
			}
		}
	}
}
