/*
 * Playback exception tied to the failing command; every constructor forwards the command, message
 * and error code to MacroPlaybackException.
 */
using System;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Logic.MacroCommands;

namespace valdaNia.Core.Exceptions
{
    public class CommandNotSupportedException: MacroPlaybackException
    {
        /// <summary>
        /// Without an explicit error code, MacroErrorCodes.CommandNotSupported is used.
        /// </summary>
        public CommandNotSupportedException(Command cmd, string message) :
            base(cmd, message, MacroErrorCodes.CommandNotSupported)
        {
        }

        public CommandNotSupportedException(Command cmd, string message, int errorCode) : base(cmd, message, errorCode)
        {
        }

        /// <summary>
        /// Also keeps the underlying exception as the inner cause.
        /// </summary>
        public CommandNotSupportedException(Command cmd,  string message, int errorCode, Exception innerException)
            : base(cmd, message, errorCode, innerException)
        {
        }
    }
}
