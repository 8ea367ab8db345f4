using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Logic.MacroCommands;

namespace valdaNia.Core.Exceptions
{
    /// <summary>
    /// A page or a download did not finish within its timeout. The player's IgnoreLoadErrors
    /// setting, not !ERRORIGNORE, decides whether the macro goes on.
    /// </summary>
    public class PageTimeoutException : MacroPlaybackException
    {
        public PageTimeoutException(Command cmd, string message, MacroErrorCodes errorCode)
            : base(cmd, message, (int)errorCode, null, false)
        {
        }
    }
}
