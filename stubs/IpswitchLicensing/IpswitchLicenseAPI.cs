// Stand-in for IpswitchLicensing, the vendor library that reads the attributes (Product, Perpetual,
// IsEvaluation, Expiration, Application ...) of a signed licence file. That library is outside code
// that cannot be had here, and a licence check must stay in force: this stand-in reads no licence.
// Every file yields no attribute, so CommonLicenseManager finds no valid licence and keeps its trial
// rules.

namespace IpswitchLicensing
{
    public static class IpswitchLicenseAPI
    {
        /// <summary>Error code returned when no licence could be read.</summary>
        public const int LicenseNotRead = 1;

        /// <summary>
        /// Gives the attribute names and values of the licence file at path, each list separated by
        /// '\n'. Here: none, with LicenseNotRead.
        /// </summary>
        public static int GetAttributeNamesAndValues(string productGuid, string path, ref string names, ref string values)
        {
            names = string.Empty;
            values = string.Empty;
            return LicenseNotRead;
        }
    }
}
