/*
 * An exception for dialog handling that carries an int error code alongside the usual message and
 * inner exception. The code stays at -1400 unless the constructor that takes an error code, or the
 * setter, changes it.
 */
using System;

namespace valdaNia.DialogManager.Exceptions
{
    public class DialogManagerException : Exception
    {
        int errorCode = -1400;
        public int ErrorCode
        {
            get { return this.errorCode; }
            set { this.errorCode = value; }
        }

        public DialogManagerException()
        {
        }

        public DialogManagerException(string message)
            : base(message)
        {
        }

        public DialogManagerException(string message, int errorCode)
            : base(message)
        {
            this.ErrorCode = errorCode;
        }

        public DialogManagerException(string message, object optionalInfo)
            : base(message)
        {
        }

        /// <summary>
        /// Builds the message as the inner exception's message, then a period and a space, then the
        /// given message. For example, an inner "Timeout" with "Save failed" gives "Timeout. Save
        /// failed".
        /// </summary>
        public DialogManagerException(string message, Exception innerException) :
            base(
            String.Format
                (
                    "{0}. {1}",
                    (innerException != null) ? innerException.Message : String.Empty,
                    message
                ),
                innerException)
        {
        }
    }
}
