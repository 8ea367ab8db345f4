using System;
using valdaNia.Core.Helpers;

namespace valdaNia.WinUI.Common
{
    /// <summary>
    /// The product version numbers UrlFormat sends with its links (valdaNia.Core.Helpers.VersionHelper
    /// holds the Windows version checks): the version id is the product version with its dots left
    /// out (10.0.4.2 gives "10042"), the major version its first number.
    /// </summary>
    internal static class VersionHelper
    {
        internal static string GetValdaNiaVersionId()
        {
            return AssemblyHelper.AssemblyVersion.Replace(".", string.Empty);
        }

        internal static int GetMajorValdaNiaVersion()
        {
            return new Version(AssemblyHelper.AssemblyVersion).Major;
        }
    }
}
