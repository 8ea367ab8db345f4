/*
 * Event data for a change of current command; the command is stored once by the constructor and
 * exposed read-only through Command.
 */
using System;

namespace valdaNia.Engine.Logic
{
    public class CurrentCommandChangedEventArgs : EventArgs
    {
        private MacroCommands.Command m_Command;

        public CurrentCommandChangedEventArgs(MacroCommands.Command command)
        {
            initialize(command);
        }

        public MacroCommands.Command Command
        {
            get { return m_Command; }
        }

        #region Private methods

        private void initialize(MacroCommands.Command command)
        {
            m_Command = command;
        }

        #endregion
    }
}
