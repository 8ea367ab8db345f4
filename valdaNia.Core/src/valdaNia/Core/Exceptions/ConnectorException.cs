/*
 * Exception type whose one constructor only passes a message to Exception.
 */
using System;

namespace valdaNia.Core.Exceptions
{
    public class ConnectorException : Exception
    {
        public ConnectorException(string message)
            : base(message)
        {
        }
    }
}
