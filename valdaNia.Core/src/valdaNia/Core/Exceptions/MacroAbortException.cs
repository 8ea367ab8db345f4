using System;
using valdaNia.Core.Entities.Enums;

namespace valdaNia.Core.Exceptions
{
    public class MacroAbortException : Exception
    {
        public MacroAbortException() { }
        public MacroAbortException(string message, bool browserClosed) : base(message)
        {
            // True maps to BrowserClosed and false to BrowserCrashed.
            ErrorCode = browserClosed ? MacroErrorCodes.BrowserClosed : MacroErrorCodes.BrowserCrashed;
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

        public MacroAbortException(string message): base(message) { }
        public MacroAbortException(string message, MacroErrorCodes errorCode): base(message)
        {
            ErrorCode = errorCode;
        }
        /// <summary>
        /// The optional info is not kept, so ErrorCode stays Aborted.
        /// </summary>
        public MacroAbortException(string message, object optionalInfo): base(message) { }
        public MacroAbortException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Every constructor that takes no code leaves this default of Aborted.
        /// </summary>
        public MacroErrorCodes ErrorCode { get; set; } = MacroErrorCodes.Aborted;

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
