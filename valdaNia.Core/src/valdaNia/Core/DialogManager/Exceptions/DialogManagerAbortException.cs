/*
 * An exception type for aborting dialog handling. Each constructor only forwards its arguments to
 * DialogManagerException, so that class's message building and default error code apply unchanged.
 */
using System;

namespace valdaNia.Core.DialogManager.Exceptions
{
    public class DialogManagerAbortException : DialogManagerException
    {
        public DialogManagerAbortException(string message)
            : base(message)
        {

        }

        public DialogManagerAbortException(string message, object optionalInfo)
            : base(message, optionalInfo)
        {

        }

        public DialogManagerAbortException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
