// The obfuscator's resource-string lookup that 004's Downloader calls as
// ResFetch.GetResString(id). Its resource table is not part of the source, and the strings it
// hides are not decoded here: every lookup reports that the table is missing.
internal static class ResFetch
{
    /// <summary>
    /// Returns a marker naming the missing table and the id asked for; never the hidden text.
    /// </summary>
    public static string GetResString(int id)
    {
        return "<resource table not present: " + id + ">";
    }
}
