namespace valdaNia.Core.DialogManager.Exceptions
{
    /// <summary>
    /// Under the scripting interface, a dialog appeared that no command of the macro answers.
    /// </summary>
    public class ScriptException : DialogManagerException
    {
        public ScriptException(string message)
            : base(message)
        {
        }
    }
}
