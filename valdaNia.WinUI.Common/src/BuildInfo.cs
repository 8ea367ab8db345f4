/*
 * Holds a single fixed release date in a writable static field.
 */
using System;

internal static class BuildInfo
{
    public static DateTime ReleaseDate = new DateTime(2019, 11, 8);
}
