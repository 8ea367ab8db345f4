using System;

namespace valdaNia.Engine.Exceptions
{
    /// <summary>
    /// Raised when a supplied parameter value is not acceptable.
    /// </summary>
    public class BadParameterException: Exception
    {
        public BadParameterException(string message) : base(message)
        {
        }
    }
}
