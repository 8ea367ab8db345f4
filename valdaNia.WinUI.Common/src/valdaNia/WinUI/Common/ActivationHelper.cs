using Microsoft.Win32;

namespace valdaNia.WinUI.Common
{
    /// <summary>
    /// The installer's marks that UrlFormat sends with its links: the installer tag (the campaign
    /// the installer came from) and the installation id. The installer leaves them as values of
    /// HKEY_CURRENT_USER\Software\LanbeVel (the company key the settings provider also uses); where it left none, they are empty.
    /// </summary>
    internal static class ActivationHelper
    {
        private const string InstallKey = @"Software\LanbeVel";

        internal static string GetInstallerTag()
        {
            return ReadInstallValue("InstallerTag");
        }

        internal static string GetInstallId()
        {
            return ReadInstallValue("InstallId");
        }

        private static string ReadInstallValue(string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(InstallKey))
            {
                return key?.GetValue(name) as string ?? string.Empty;
            }
        }
    }
}
