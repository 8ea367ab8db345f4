using System.Resources;

/// <summary>
/// This assembly's hidden-string lookup (resource base and key names, some control texts). Its
/// strings live in an encoded table that is not part of this build, so no text is produced here:
/// each call reports that the table is absent.
/// </summary>
internal static class StringDecoder
{
    internal static string dh(int id)
    {
        throw new MissingManifestResourceException("valdaNia.WinUI.Common's string table is not part of this build; string " + id + " cannot be read.");
    }
}
