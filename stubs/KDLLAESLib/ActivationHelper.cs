// Stand-in for the vendor's online activation and update service, which valdaNia.Core's
// ApplicationLicenseProvider reports to. The service is not here and the program names no address
// for it: nothing is sent, no product is activated and no update is reported.

using System;

namespace valdaNia.Core.Helpers
{
    /// <summary>
    /// Stand-in for the vendor's online activation and update service, which ApplicationLicenseProvider
    /// reports to. The service is not here and the program names no address for it: nothing is sent,
    /// no product is activated and no update is reported.
    /// </summary>
    public static class ActivationHelper
    {
        public static string Activate(string version, string licenseKey, DateTime installDate, string splitAB, string splitCD)
        {
            return "not activated: no activation service";
        }

        public static bool CheckForUpdates(string version, string licenseKey, DateTime installDate, string splitAB, string splitCD, string browserVersion)
        {
            return false;
        }
    }
}
