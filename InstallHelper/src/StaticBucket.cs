using System.Resources;

/// <summary>
/// The program's hidden-string lookup. Its strings (registry names, the resource base name, the
/// digit alphabet) live in an encoded table that is not part of this build, so no text is
/// produced here: each call reports that the table is absent.
/// </summary>
internal static class StaticBucket
{
    internal static string Derive1(int id)
    {
        throw new MissingManifestResourceException("InstallHelper's string table is not part of this build; string " + id + " cannot be read.");
    }
}
