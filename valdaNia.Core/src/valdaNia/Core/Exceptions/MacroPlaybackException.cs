/*
 * Reports a playback failure along with the Command that caused it, an integer error code and a
 * replay flag. Every constructor chains down to the five-argument one. Overloads that take
 * MacroErrorCodes cast the value to int. Overloads without a flag set ReplayEnabled to true.
 */
using System;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Logic.MacroCommands;

namespace valdaNia.Core.Exceptions
{
    public class MacroPlaybackException : Exception
    {
        public int ErrorCode { get; private set; }
        public Command Command { get; private set; }
        public bool ReplayEnabled { get; private set; }
        
        /// <summary>
        /// A null argument cannot bind to bool, so this picks the Exception overload, giving code
        /// -1000 and replay true.
        /// </summary>
        public MacroPlaybackException(Command cmd, string message) : this(cmd, message, -1000, null)
        {
        }

        public MacroPlaybackException(Command cmd, string message, MacroErrorCodes errorCode)
            : this(cmd, message, (int)errorCode)
        {
        }

        public MacroPlaybackException(Command cmd, string message, MacroErrorCodes errorCode, bool replayEnabled)
            : this(cmd, message, (int)errorCode, replayEnabled)
        {
        }

        /// <summary>
        /// The null again selects the Exception overload, so ReplayEnabled ends up true.
        /// </summary>
        public MacroPlaybackException(Command cmd, string message, int errorCode) : this(cmd, message, errorCode, null)
        {
        }

        public MacroPlaybackException(Command cmd, string message, int errorCode, Exception innerException)
            : this(cmd, message, errorCode, innerException, true)
        {
        }

        /// <summary>
        /// The flag is the replay flag; the sidebar host names it is_warning when it passes it.
        /// </summary>
        public MacroPlaybackException(Command cmd, string message, int errorCode, bool is_warning)
            : this(cmd, message, errorCode, null, is_warning)
        {
        }

        public MacroPlaybackException(
             Command cmd, string message
            ,int errorCode
            ,Exception innerException
            ,bool replayEnabled
        ) : base(message, innerException)
        {
            Command = cmd;
            ErrorCode = errorCode;
            ReplayEnabled = replayEnabled;
        }
    }
}
