/*
 * Exception with the usual empty, message and inner-exception constructors.
 */
using System;

namespace valdaNia.Core.Exceptions
{
    public class ImageSearchException : Exception
    {
        public ImageSearchException()
        {
        }

        public ImageSearchException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// optionalInfo is accepted but not kept; only the message is passed on.
        /// </summary>
        public ImageSearchException(string message, object optionalInfo)
            : base(message)
        {
        }

        public ImageSearchException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
