/*
 * Pairs a Command with a tab number for tab-switch handlers; TabNumber is read-only, while Command
 * is a public field that handlers can reassign.
 */
using System;
using valdaNia.Engine.Logic.MacroCommands;

namespace valdaNia.Engine.Logic
{
	public class TabSwitchEventArgs : EventArgs
	{
		public Command Command;
		private int tabNumber;
		public TabSwitchEventArgs(Command command, int tabNumber)
		{
			this.Command = command;
			this.TabNumber = tabNumber;
		}
		public int TabNumber { get{ return this.tabNumber; } private set{ this.tabNumber = value; } }
	}
}
