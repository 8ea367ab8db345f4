namespace valdaNia.Core
{
    /// <summary>
    /// Names the dialog manager matches: BUTTON= values of the ON* dialog commands, the key tokens
    /// of a key sequence (ONWEBPAGEDIALOG KEYS=) and the browser's window classes.
    /// </summary>
    public static class Constants
    {
        // BUTTON= values; upper case, as DialogResultHelper compares them upper-cased
        public const string MsgOkButton = "OK";
        public const string MsgSaveButton = "SAVE";
        public const string MsgPrintButton = "PRINT";
        public const string MsgCancelButton = "CANCEL";
        public const string MsgYesButton = "YES";
        public const string MsgNoButton = "NO";

        // Key sequence: [n] sends the key code n, {NAME} or {NAME count} a named key
        public const string OpeningBrace = "[";
        public const string ClosingBrace = "]";
        public const string OpeningCurvyBrace = "{";
        public const string ClosingCurvyBrace = "}";

        public const string VK_TAB = "TAB";
        public const string VK_LEFT = "LEFT";
        public const string VK_UP = "UP";
        public const string VK_RIGHT = "RIGHT";
        public const string VK_DOWN = "DOWN";
        public const string VK_HOME = "HOME";
        public const string VK_END = "END";
        public const string VK_PAGEUP = "PAGEUP";
        public const string VK_PAGEDOWN = "PAGEDOWN";
        public const string VK_RETURN = "ENTER";
        public const string VK_INSERT = "INSERT";
        public const string VK_DELETE = "DELETE";
        public const string VK_BACKSPACE = "BACKSPACE";
        public const string VK_ESCAPE = "ESCAPE";
        // {CLOSE} closes the dialog, {WAIT n} waits n seconds
        public const string VK_CLOSEDIALOG = "CLOSE";
        public const string VK_TIMEOUT = "WAIT";

        // Window classes of the browser's dialogs
        public const string NormalDialogClass = "#32770";
        public const string NotificationBarClass = "Frame Notification Bar";
        public const string CredentialDialogXamlClass = "Credential Dialog Xaml Host";
    }
}
