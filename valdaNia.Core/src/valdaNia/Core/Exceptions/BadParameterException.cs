/*
 * Exception type whose single constructor passes its message to Exception.
 */
using System;

namespace valdaNia.Core.Exceptions
{
    public class BadParameterException: Exception
    {
        public BadParameterException(string message) : base(message)
        {
        }
    }
}
