/*
 * Carries a Command and a tab number to handlers; Command is a writable public field, while
 * TabNumber is read-only.
 */
using System;

using valdaNia.Core.Logic.MacroCommands;

namespace valdaNia.Core.Logic
{
	public class TabSwitchEventArgs : EventArgs
	{
		public Command Command;
		private int _tabNumber;

		public TabSwitchEventArgs(Command command, int tabNumber)
		{
			Command = command;
			TabNumber = tabNumber;
		}

		public int TabNumber
		{
			get
			{
				return _tabNumber;
			}
			private set
			{
				_tabNumber = value;
			}
		}
	}
}
