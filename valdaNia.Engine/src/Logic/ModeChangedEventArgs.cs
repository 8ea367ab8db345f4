/*
 * Carries the new PlayRecordMode to handlers of a mode change; the value is fixed at construction.
 */
using System;
using valdaNia.Engine.Entities.Enums;

namespace valdaNia.Engine.Logic
{
	public class ModeChangedEventArgs : EventArgs
	{
		private PlayRecordMode mode;
		public ModeChangedEventArgs(PlayRecordMode mode)
		{
			this.Mode = mode;
		}
		public PlayRecordMode Mode { get{ return this.mode; } private set{ this.mode = value; } }
	}
}
