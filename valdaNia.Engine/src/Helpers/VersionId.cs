/*
 * Builds a version text from the assembly file's last write time and the assembly version, and
 * compares two version strings.
 */
using System;
using System.Reflection;
using valdaNia.Utils.Helpers;
using valdaNia.Utils;

namespace valdaNia.Engine.Helpers
{
    public static class VersionId
    {
        public static string GetVersionId()
        {
            var lastModified = System.IO.File.GetLastWriteTime(AssemblyHelper.AssemblyPath);
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            // The arguments fill the format at indexes 0 to 10 in the order listed: six local-time
            // parts, then four version parts, then SoftwareId.
            return string.Format(Constants.VersionIdFromat,
                lastModified.Year,
                lastModified.Month,
                lastModified.Day,
                lastModified.Hour,
                lastModified.Minute,
                lastModified.Second,
                version.Major,
                version.Minor,
                version.Build,
                version.Revision,
                Constants.SoftwareId);
        }

        public static int CompareVersion(string version1, string version2)
        {
            int bld1;
            int bld2;

            // Uses a numeric comparison only when both strings parse as integers, so "9" against
            // "10" gives a negative result. Otherwise it uses invariant, case-insensitive text
            // order, so "9a" against "10" gives a positive result.
            if (!int.TryParse(version1, out bld1) || !int.TryParse(version2, out bld2))
            {
                return string.Compare(version1, version2, StringComparison.InvariantCultureIgnoreCase);
            }
            return bld1.CompareTo(bld2);
        }
    }
}
