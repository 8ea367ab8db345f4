/*
 * Carries the PlayRecordMode value passed to its constructor to event handlers; the value cannot
 * change afterwards.
 */
using System;

using valdaNia.Core.Entities.Enums;

namespace valdaNia.Core.Logic
{
	public class ModeChangedEventArgs : EventArgs
	{
		private PlayRecordMode _mode;

		public ModeChangedEventArgs(PlayRecordMode mode)
		{
			_mode = mode;
		}

		public PlayRecordMode Mode
		{
			get
			{
				return _mode;
			}
		}
	}
}
