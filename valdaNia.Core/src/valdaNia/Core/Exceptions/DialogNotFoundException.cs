using valdaNia.Core.DialogManager.Exceptions;

namespace valdaNia.Core.Exceptions
{
    /// <summary>
    /// A dialog that a command waited for did not appear. The player drops it when errors are
    /// ignored.
    /// </summary>
    public class DialogNotFoundException : DialogManagerException
    {
        public DialogNotFoundException(string message)
            : base(message)
        {
        }
    }
}
