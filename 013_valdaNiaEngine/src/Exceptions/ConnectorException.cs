using System;

namespace valdaNia.Engine.Exceptions
{
    /// <summary>
    /// Raised on failures of the connector.
    /// </summary>
    public class ConnectorException : Exception
    {
        public ConnectorException(string message)
            : base(message)
        {
        }
    }
}
