namespace valdaNia.Core.DialogManager.Exceptions
{
    /// <summary>
    /// The macro lacks what a dialog asks for (for example the credentials of a login dialog);
    /// the message says what is missing.
    /// </summary>
    public class MacroSaysException : DialogManagerException
    {
        public MacroSaysException(string message)
            : base(message)
        {
        }
    }
}
