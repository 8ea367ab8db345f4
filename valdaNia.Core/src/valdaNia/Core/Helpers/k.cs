// The obfuscator's string table lookup that 004's XPath, event-proxy and dialog code call as
// k.jt(id). The table (an encrypted resource) is not part of the source, and the strings it hides
// are not decoded here: every lookup reports that the table is missing.
internal static class k
{
    /// <summary>
    /// Returns a marker naming the missing table and the id asked for; never the hidden text.
    /// </summary>
    public static string jt(int id)
    {
        return "<string table not present: " + id + ">";
    }
}
