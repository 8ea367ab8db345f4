/*
 * Wraps a string utility failure and keeps the caller's context object alongside the inner
 * exception.
 */
using System;

namespace valdaNia.Core.Exceptions
{
    public class StringUtilsException : Exception
    {
        public object Context { get;  private set; }
        
        public StringUtilsException(string message, Exception innerException, object context)
            : base(message, innerException)
        {
            Context = context;
        }
    }
}
