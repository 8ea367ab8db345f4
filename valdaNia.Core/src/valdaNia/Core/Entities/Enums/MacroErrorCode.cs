// The EVENT/EVENTS and DS commands use this enum without importing Entities.Enums, so it lives in
// the namespace that encloses them all.
namespace valdaNia.Core
{
    /// <summary>
    /// Error codes of the EVENT, EVENTS and DS commands, reported as MacroPlaybackException codes.
    /// </summary>
    public enum MacroErrorCode
    {
        VALDANIA_COMMAND_UNRECOGNIZED = -1100,
        VALDANIA_COMMAND_INVALID_SYNTAX = -1200,
        VALDANIA_CLIPBOARD_DECRYPT_OR_REPLAY_FAILED = -1220,
        VALDANIA_ELEMENT_NOT_FOUND = -1300,
        VALDANIA_ELEMT_NOT_LOCATED_TAG_POS_OUT_OF_RANGE = -1301
    }
}
