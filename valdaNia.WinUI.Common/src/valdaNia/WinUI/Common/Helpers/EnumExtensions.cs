using System;
using valdaNia.Core.Helpers;

namespace valdaNia.WinUI.Common.Helpers
{
    /// <summary>
    /// The extension form of EnumUtils.GetEnumDescription that this assembly calls
    /// (licenseMode.GetEnumDescription()).
    /// </summary>
    internal static class EnumExtensions
    {
        internal static string GetEnumDescription(this Enum value)
        {
            return EnumUtils.GetEnumDescription(value);
        }
    }
}
