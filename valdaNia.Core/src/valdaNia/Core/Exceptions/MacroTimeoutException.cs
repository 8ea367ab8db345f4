/*
 * Exception for a macro command that timed out. Each constructor passes the command, message and
 * any error code or inner exception straight to the macro playback base type.
 */
using System;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Logic.MacroCommands;

namespace valdaNia.Core.Exceptions
{
    public class MacroTimeoutException : MacroPlaybackException
    {
        public MacroTimeoutException(Command cmd, string message) : base(cmd, message)
        {
        }

        public MacroTimeoutException(Command cmd, string message, int errorCode) : base(cmd, message, errorCode)
        {
        }

        /// <summary>
        /// The enum code is cast to its int value before being passed on.
        /// </summary>
        public MacroTimeoutException(Command cmd, string message, MacroErrorCodes errorCode)
            : base(cmd, message, (int)errorCode)
        {
        }

        public MacroTimeoutException(Command cmd, string message, int errorCode, Exception innerException)
            : base(cmd, message, errorCode, innerException)
        {
        }
    }
}
