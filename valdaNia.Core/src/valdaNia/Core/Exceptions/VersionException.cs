/*
 * Exception that carries only a message and adds no state of its own.
 */
using System;

namespace valdaNia.Core.Exceptions
{
    public class VersionException : Exception
    {
        public VersionException(string message) : base(message)
        {
        }
    }
}
