namespace valdaNia.Core.Properties
{
    /// <summary>
    /// The engine's message texts (the resource class its commands read). Each text says what the
    /// message is about; the format items are filled in by the callers.
    /// </summary>
    public static class Resources
    {
        /// <summary>{0} the command, {1} line number.</summary>
        public static string CommandInvalidArguments => "Invalid arguments in command {0}, line {1}";

        /// <summary>{0} the macro line.</summary>
        public static string CommandInvalidLine => "Invalid command line: {0}";

        /// <summary>{0} command name, {1} line number.</summary>
        public static string CommandInvalidLineNum => "Unknown command {0} in line {1}";

        /// <summary>{0} command name.</summary>
        public static string CommandInvalidLineNoNum => "Unknown command {0}";

        /// <summary>{0} macro name, {1} line number, {2} message.</summary>
        public static string CommandStatusError => "Error in macro {0}, line {1}: {2}";

        /// <summary>{0} this replay, {1} most replays.</summary>
        public static string CommandStatusReplay => " (replay {0} of {1})";

        /// <summary>{0} macro name, {1} the running command.</summary>
        public static string CommandStatusRunning => "Playing {0}: {1}";

        /// <summary>The extracted text of a TAG or SEARCH that found nothing (the extract-not-found
        /// mark the performance log and the older engine write too).</summary>
        public static string NotFound => "#EANF#";

        /// <summary>{0} number of !VARn variables this edition has.</summary>
        public static string CommandAddLimitedVariablesException => "This valdaNia Edition is limited to {0} !VARn variables.";

        /// <summary>{0} the variable name.</summary>
        public static string CommandAddVariableNameInvalid => "ADD cannot be used with the variable {0}.";

        /// <summary>{0} the built-in variable name.</summary>
        public static string CmdSetMacrovariableNotSupported => "The built-in variable {0} cannot be changed by ADD.";

        /// <summary>The name of the extract variable, compared upper-case.</summary>
        public static string VarNameExtract => "!EXTRACT";
    }
}
