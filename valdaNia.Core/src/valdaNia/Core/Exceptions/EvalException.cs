using System;
using valdaNia.Core.Entities.Enums;

namespace valdaNia.Core.Exceptions
{
    public class EvalException : Exception
    {
        /// <summary>
        /// An EVAL error with no code of its own counts as an EvalError.
        /// </summary>
        public EvalException(string message) : this(message, MacroErrorCodes.EvalError)
        {
        }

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
