using System;

namespace valdaNia.Core.Helpers
{
    /// <summary>
    /// Stand-in for the vendor's online activation and update service, which ApplicationLicenseProvider
    /// reports to. The service is not here and the program names no address for it: nothing is sent,
    /// no product is activated and no update is reported.
    /// </summary>
    internal static class ActivationHelper
    {
        internal static string Activate(string version, string licenseKey, DateTime installDate, string splitAB, string splitCD)
        {
            return "not activated: no activation service";
        }

        internal static bool CheckForUpdates(string version, string licenseKey, DateTime installDate, string splitAB, string splitCD, string browserVersion)
        {
            return false;
        }
    }
}
