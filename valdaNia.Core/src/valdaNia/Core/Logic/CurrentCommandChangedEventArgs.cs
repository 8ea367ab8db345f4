/*
 * Event data carrying the Command that became current; only the constructor sets it, so handlers
 * can only read it.
 */
using System;

using valdaNia.Core.Logic.MacroCommands;

namespace valdaNia.Core.Logic
{
    public class CurrentCommandChangedEventArgs : EventArgs
    {
        private Command m_command;

        public CurrentCommandChangedEventArgs(Command command)
        {
            this.Command = command;
        }

        public Command Command
        {
            get { return m_command; }
            private set { m_command = value; }
        }
    }
}
