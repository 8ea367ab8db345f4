using System;
using valdaNia.Engine.Entities.Enums;

namespace valdaNia.Engine.Exceptions
{
    public class MacroAbortException: Exception
    {
        /// <summary>
        /// Constructors that do not set a code leave it at Aborted.
        /// </summary>
        private MacroErrorCodes _errorCode = MacroErrorCodes.Aborted;

        public MacroAbortException()
        {
        }

        public MacroAbortException(string message, bool browserClosed) : base(message)
        {
            // browserClosed selects BrowserClosed so callers can tell a closed window from a user
            // abort.
            ErrorCode = browserClosed ? MacroErrorCodes.BrowserClosed : MacroErrorCodes.Aborted;
        }

        /// <summary>
        /// Picks the default message to match the error code chosen by the constructor it delegates
        /// to.
        /// </summary>
        public MacroAbortException(bool browserClosed)
            :this(browserClosed ? MacroAbortException.Constants.MsgBrowserClosed : 
            MacroAbortException.Constants.MsgMacroAborted, browserClosed)
        {
        }

        public MacroAbortException(string message): base(message)
        {
        }

        public MacroAbortException(string message, MacroErrorCodes errorCode) : base(message)
        {
            ErrorCode = errorCode;
        }

        /// <summary>
        /// optionalInfo is accepted but not stored; the code stays Aborted.
        /// </summary>
        public MacroAbortException(string message, object optionalInfo) : base(message)
        {
        }

        public MacroAbortException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Gets/sets error code of the exception.
        /// </summary>
        public MacroErrorCodes ErrorCode
        {
            get { return _errorCode; }
            set { _errorCode = value; }
        }

        /// <summary>
        /// Various constants used in this class.
        /// </summary>
        public static class Constants
        {
            /// <summary>
            /// Message displayed when playback is aborted due to the user
            /// closing the browser window.
            /// </summary>
            public const string MsgBrowserClosed = "Browser closed by user";

            /// <summary>
            /// Message displayed when playback is aborted due to the user
            /// aborting playback.
            /// </summary>
            public const string MsgMacroAborted = "Macro playback aborted by user";
        }
    }
}
