/*
 * Carries the message and error code of an exception raised during macro play to event handlers.
 * Both values are set only by the constructors. The int overload casts without checking, so an
 * integer matching no MacroErrorCodes member is kept unchanged.
 */
using System;
using valdaNia.Engine.Entities.Enums;

namespace valdaNia.Engine.Logic
{
    /// <summary>
    /// Event args to pass information about exception occurred during macro play
    /// </summary>
    public class MacroExceptionOccurredEventArgs : EventArgs
    {
        private string _errorMessage;
        private MacroErrorCodes _errorCode;

        public MacroExceptionOccurredEventArgs(string errorMessage, MacroErrorCodes errorCode)
        {
            this.ErrorMessage = errorMessage;
            this.ErrorCode = errorCode;
        }
        public MacroExceptionOccurredEventArgs(string errorMessage, int errorCode)
        {
            this.ErrorMessage = errorMessage;
            this.ErrorCode = (MacroErrorCodes)errorCode;
        }
        public string ErrorMessage
        {
            get { return _errorMessage; }
            private set { _errorMessage = value; }
        }
        public MacroErrorCodes ErrorCode
        {
            get { return _errorCode; }
            private set { _errorCode = value; }
        }
    }
}
