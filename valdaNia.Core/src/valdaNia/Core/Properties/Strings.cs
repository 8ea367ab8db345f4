// Macro.cs (Entities), Variables.cs (Logic) and the options pages (which import valdaNia.Core)
// read these texts, so the class is in the namespace that encloses the engine's parts.
namespace valdaNia.Core
{
    /// <summary>
    /// Fixed texts of the macro model and the variables: names, formats and messages.
    /// </summary>
    public static class Strings
    {
        /// <summary>Name given to a macro built from text rather than loaded from a file.</summary>
        public const string MacroFromString = "Macro from string";

        /// <summary>Debug log line when a command is added; {0} the command.</summary>
        public const string AddMacroCmd = "Command added to macro: {0}";

        /// <summary>{0} the macro file that does not exist.</summary>
        public const string MacroNotFound = "Macro {0} not found.";

        /// <summary>{0} the macro file that holds no command.</summary>
        public const string MacroContainsNoCommands = "Macro {0} contains no commands.";

        /// <summary>Name of the n-th !VAR variable; {0} its index.</summary>
        public const string VARIABLE_FORMAT = "!VAR{0}";

        /// <summary>Joins the extracted values when !EXTRACT is read; SAVEAS TYPE=EXTRACT splits on it.</summary>
        public const string MACRO_EXTRACT_DELIMITER = "[EXTRACT]";

        /// <summary>{0} an unknown built-in variable name.</summary>
        public const string INVALID_VARIABLE = "Unknown variable {0}.";

        /// <summary>{0} number of !VARn variables this edition has.</summary>
        public const string VARIABLE_INDEX_INVALID_FOR_THIS_VERSION = "This valdaNia Edition is limited to {0} !VARn variables.";

        /// <summary>File dialog filter when choosing the external macro editor program.</summary>
        public const string DlgFilterEXE = "Programs (*.exe)|*.exe|All files (*.*)|*.*";

        /// <summary>{0} a folder typed in the options that does not exist.</summary>
        public const string ErorDirectoryNoeExist = "The folder {0} does not exist.";

        /// <summary>ImageSearch: {0} the match position asked for, {1} the number of matches found.</summary>
        public const string E_WrongMatchPositionToFind = "No match at position {0}: {1} matches found.";
    }
}
