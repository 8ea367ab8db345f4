/*
 * Exception carrying only a message, which is handed straight to Exception.
 */
using System;

namespace valdaNia.Core.Exceptions
{
    public class ApplicationLicenseException: Exception
    {
        public ApplicationLicenseException(string message): base(message)
        {
        }
    }
}
