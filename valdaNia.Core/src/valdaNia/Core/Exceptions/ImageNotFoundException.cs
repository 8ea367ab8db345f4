/*
 * Exception with the usual empty, message and inner-exception constructors.
 */
using System;

namespace valdaNia.Core.Exceptions
{
    public class ImageNotFoundException : Exception
    {
        public ImageNotFoundException()
        {
        }

        public ImageNotFoundException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// optionalInfo is accepted but not stored; only the message reaches the base class.
        /// </summary>
        public ImageNotFoundException(string message, object optionalInfo)
            : base(message)
        {
        }

        public ImageNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
