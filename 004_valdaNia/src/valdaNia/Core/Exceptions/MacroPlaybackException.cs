using System;
using valdaNia.Core.Logic.MacroCommands;

namespace valdaNia.Core.Exceptions
{
    public class MacroPlaybackException : Exception
    {
        /// <summary>
        /// Unlike the other macro exceptions, this code is a plain int rather than MacroErrorCodes.
        /// </summary>
        public int ErrorCode { get; private set; }
        public Command Command { get; private set; }
        /// <summary>
        /// Set only through the constructor, as are Command and ErrorCode.
        /// </summary>
        public bool ReplayEnabled { get; private set; }
        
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
