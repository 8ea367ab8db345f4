/*
 * Exception describing a failed macro command. It records the command, a numeric error code and
 * whether replay is allowed. Every constructor chains into the five-argument one, which fills the
 * three properties. Shorter overloads default the code to -1000, the inner exception to null and
 * replay to enabled.
 */
using System;
using valdaNia.Engine.Entities.Enums;
using valdaNia.Engine.Logic.MacroCommands;

namespace valdaNia.Engine.Exceptions
{
    public class MacroPlaybackException : Exception
    {
        /// <summary>
        /// With no code given, the chain passes -1000 and null, then reaches the overload that sets
        /// replay to true.
        /// </summary>
        public MacroPlaybackException(Command cmd, string message) : this(cmd, message, -1000, null)
        {
        }

        public MacroPlaybackException(Command cmd, string message, MacroErrorCodes errorCode)
            : this(cmd, message, (int)errorCode)
        {
        }

        public MacroPlaybackException(Command cmd, string message, int errorCode) : this(cmd, message, errorCode, null)
        {
        }

        public MacroPlaybackException(Command cmd, string message, int errorCode, Exception innerException)
            : this(cmd, message, errorCode, innerException, true)
        {
        }

        public MacroPlaybackException(Command cmd, string message, int errorCode, bool replayEnabled)
            : this(cmd, message, errorCode, null, replayEnabled)
        {
        }

        public MacroPlaybackException(Command cmd, string message, int errorCode, Exception innerException, bool replayEnabled)
            : base(message, innerException)
        {
            this.Command = cmd;
            this.ErrorCode = errorCode;
            this.ReplayEnabled = replayEnabled;

        }

        public int ErrorCode { get; private set; }

        public Command Command { get; private set; }

        /// <summary>
        /// False only when a caller passes false through one of the overloads taking replayEnabled.
        /// </summary>
        public bool ReplayEnabled { get; private set; }
    }
}
