namespace valdaNia.Core.Entities.Enums
{
    /// <summary>
    /// Codes written to the performance log for a failed command. They use the same numbers as
    /// the playback return codes for the same kind of failure.
    /// </summary>
    public enum MacroError
    {
        ErrAbortedByUser = MacroErrorCodes.Aborted,
        ErrMacroSyntax = MacroErrorCodes.LoadFailed,
        ErrMacroInvalid = MacroErrorCodes.BadParameter,
        ErrFileNotFound = -1240,
        ErrVersionError = MacroErrorCodes.CommandNotSupported,
        ErrImageNotFound = MacroErrorCodes.ImageNotFound,
        IOB_ERROR_INVALID_ADD = -1630,
        IOB_ERROR_STOPWATCH_NOT_STARTED = -1600
    }
}
