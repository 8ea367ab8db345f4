using System;
using valdaNia.Core.Entities.Enums;

namespace valdaNia.Core.Exceptions
{
    public class EvalException : Exception
    {
        /// <summary>
        /// Carries a macro error code alongside the message.
        /// </summary>
        public EvalException(string message, MacroErrorCodes error) : base(message)
        {
            ErrorCode = error;
        }

        public MacroErrorCodes ErrorCode { get; set; }
    }
}
