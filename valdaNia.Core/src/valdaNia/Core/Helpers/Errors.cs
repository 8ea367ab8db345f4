// The obfuscator's error-text lookup that 004's MacroPlayer calls as Errors.GetErrorString(code).
// Its string table is not part of the source, and the texts it hides are not decoded here: every
// lookup reports that the table is missing.
internal static class Errors
{
    /// <summary>
    /// Returns a marker naming the missing table and the code asked for; never the hidden text.
    /// </summary>
    public static string GetErrorString(int code)
    {
        return "<error string table not present: " + code + ">";
    }
}
