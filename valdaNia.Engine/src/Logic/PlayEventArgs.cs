/*
 * Passes a Macro to play-event handlers; it is set once in the constructor and read-only
 * afterwards.
 */
using System;
using valdaNia.Engine.Entities;

namespace valdaNia.Engine.Logic
{
	public class PlayEventArgs : EventArgs
	{
		private Macro macro;
		public PlayEventArgs(Macro macro)
		{
			this.Macro = macro;
		}

		public Macro Macro { get{ return this.macro; } private set{ this.macro = value; } }
	}
}
