using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;

namespace valdaNia.Core.Helpers
{
    /// <summary>
    /// Facts about the running program: its product name, title and version (for captions and
    /// reports), where this assembly and the installation are, and which assemblies are loaded.
    /// </summary>
    public static class AssemblyHelper
    {
        private static string _install32Path;

        private static Assembly MainAssembly => Assembly.GetEntryAssembly() ?? typeof(AssemblyHelper).Assembly;

        /// <summary>The product name, used as the caption of the engine's message boxes.</summary>
        public static string AssemblyProduct
        {
            get
            {
                var attribute = MainAssembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)
                    .OfType<AssemblyProductAttribute>().FirstOrDefault();
                return string.IsNullOrEmpty(attribute?.Product) ? "valdaNia" : attribute.Product;
            }
        }

        public static string AssemblyTitle
        {
            get
            {
                var attribute = MainAssembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false)
                    .OfType<AssemblyTitleAttribute>().FirstOrDefault();
                return string.IsNullOrEmpty(attribute?.Title)
                    ? Path.GetFileNameWithoutExtension(MainAssembly.Location)
                    : attribute.Title;
            }
        }

        public static string AssemblyVersion => MainAssembly.GetName().Version.ToString();

        /// <summary>Full path of this assembly's file.</summary>
        public static string AssemblyPath => typeof(AssemblyHelper).Assembly.Location;

        /// <summary>When this assembly was built: the write time of its file.</summary>
        public static DateTime CompileDate => File.GetLastWriteTime(AssemblyPath);

        /// <summary>
        /// The installation folder kept by the installer in the 32-bit view of
        /// HKLM\SOFTWARE\velneLin\valdaNia (InstallationPath); empty when the program is not
        /// installed. The value is read once.
        /// </summary>
        public static string Install32Path
        {
            get
            {
                if (_install32Path != null)
                    return _install32Path;
                _install32Path = string.Empty;
                try
                {
                    using (var hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                    using (var key = hklm.OpenSubKey(@"SOFTWARE\velneLin\valdaNia"))
                    {
                        if (key != null)
                            _install32Path = (string)key.GetValue("InstallationPath", string.Empty);
                    }
                }
                catch (Exception)
                {
                    // No registry (or no access): the program counts as not installed.
                }
                return _install32Path;
            }
        }

        /// <summary>
        /// True when an assembly whose file name (e.g. "imieplugin.dll") matches, ignoring case,
        /// is loaded in this application domain.
        /// </summary>
        public static bool IsAssemblyLoaded(string fileName)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Any(a =>
            {
                try
                {
                    return !a.IsDynamic && string.Equals(Path.GetFileName(a.Location), fileName, StringComparison.OrdinalIgnoreCase);
                }
                catch (NotSupportedException)
                {
                    return false;
                }
            });
        }
    }
}
