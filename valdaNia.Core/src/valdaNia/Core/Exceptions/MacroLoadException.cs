/*
 * Thrown by Macro.Load when the macro file is missing or yields no commands; constructors follow
 * the usual Exception pattern.
 */
using System;

namespace valdaNia.Core.Exceptions
{
    public class MacroLoadException : Exception
    {
        public MacroLoadException()
        {
        }

        public MacroLoadException(string message)
            : base(message)
        {
        }

        public MacroLoadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
