using System;
using System.Linq;
using System.Management;
using Microsoft.Win32;

namespace valdaNia.Core.Helpers
{
    public static class VersionHelper
    {
        /// <summary>
        /// Версия сборки библиотеки
        /// </summary>
        public static string CoreVersion
        {
            get
            {
                // Reports the version of the assembly that contains this class.
                return typeof(VersionHelper).Assembly.GetName().Version.ToString();
            }
        }

        /// <summary>
        /// Получает, является ли текущая ОС Windows Vista или более поздней
        /// </summary>
        public static bool IsWindowsVistaOrLater()
        {
            return Environment.OSVersion.Version.Major >= 6;
        }

        /// <summary>
        /// Получает, является ли текущая ОС Windows 7 или более поздней
        /// </summary>
        public static bool IsWindows7OrLater()
        {
            var version = Environment.OSVersion.Version;
            // Version 6.1 and above, or any major version of 7 or more.
            return (version.Major >= 7 || (version.Major >= 6 && version.Minor >= 1));
        }

        /// <summary>
        /// Получает, является ли текущая ОС Windows 8 или более поздней
        /// </summary>
        public static bool IsWindows8OrLater()
        {
            var version = Environment.OSVersion.Version;
            // Version 6.2 and above, or any major version of 7 or more.
            return (version.Major >= 7 || (version.Major >= 6 && version.Minor >= 2));
        }

        /// <summary>
        /// Получает, является ли текущий процесс 32-битным на 64-битном процессоре
        /// </summary>
        public static bool Is32BitProcessOn64BitProcessor()
        {
            return
            Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess; // takes 64bit into account
        }

        /// <summary>
        /// Получает название ОС
        /// </summary>
        public static string GetOSDisplayName()
        {
            var osName = string.Empty;
            try
            {
                var name =
                                    from x in new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem").Get().OfType<ManagementObject>()
                                    select x.GetPropertyValue("Caption");

                // Takes the Caption of the first result; null if the query returns nothing.
                var windowsVersion = name.FirstOrDefault() as string;
                osName = windowsVersion;
            }
            catch
            {
            }
            return osName;
        }

        /// <summary>
        /// Получает доступ к файлам версию <see cref="Tuple{Product Version, File Version}"/>
        /// </summary>
        public static Tuple<string, string> GetFileAccessVersion()
        {
            var productVersion = string.Empty;
            var fileVersion = string.Empty;

            try
            {
                // A missing key yields null, and the query below then throws into the catch,
                // returning empty strings.
                var fileAccessRegitsry = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default).OpenSubKey(@"Software\valdania-fileaccess");

                using (var subKey = fileAccessRegitsry)
                {
                    // Single throws when no subkey or more than one subkey matches; the catch then
                    // leaves both versions empty.
                    var fileAccessKeyName =
                                            (from installed in subKey.GetSubKeyNames()
                                             where installed.ToUpperInvariant().Contains("FILEACCESS5")
                                             select installed).Single();

                    using (var regKey = subKey.OpenSubKey(fileAccessKeyName))
                    {
                        if(regKey != null)
                        {
                            productVersion = regKey.GetValue("Version", string.Empty).ToString();
                            fileVersion = regKey.GetValue("UpdateIndex", string.Empty).ToString();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return Tuple.Create(productVersion, fileVersion);
        }

        /// <summary>
        /// Возвращает версию установленного браузера Firefox или пустую строку, если браузер не установлен
        /// </summary>
        /// <param name="isx64">Определите х32 или х64 Firefox браузер веру вам нужно</param>
        public static string GetFirefoxVersion(bool isx64 = false)
        {
            string productVersion;
            // The 64-bit view is used only when asked for and the OS is 64-bit; otherwise the
            // 32-bit view.
            var registryView = Environment.Is64BitOperatingSystem && isx64 ? RegistryView.Registry64 : RegistryView.Registry32;

            using (var firefoxRegitsry = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView).OpenSubKey(@"SOFTWARE\mozilla.org\Mozilla"))
            {
                if (firefoxRegitsry == null)
                    return string.Empty;

                productVersion = firefoxRegitsry.GetValue("CurrentVersion", string.Empty).ToString();
            }

            return productVersion;
        }

        public static string GetChromeVersion()
        {
            var productVersion = string.Empty;
            var registryView = RegistryView.Default;

            using (var chromeRegitsry = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView).OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\Chrome.exe"))
            {
                if (chromeRegitsry != null)
                {
                    try
                    {
                        // The key's default value holds the executable path; its file
                        // ProductVersion is reported, or an empty string on any failure.
                        productVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(chromeRegitsry.GetValue(null).ToString()).ProductVersion;
                    }
                    catch { }
                }
            }

            return productVersion;
        }
    }
}
