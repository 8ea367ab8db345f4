/*
 * Finds an assembly by its requested name, first among assemblies already loaded in the current
 * AppDomain and then as a DLL in a directory read from the local-machine registry.
 */
using Microsoft.Win32;
using System;
using System.Linq;
using System.Reflection;
using System.IO;

namespace valdaNia.Core.Helpers
{
    public class AssemblyResolveHelper
    {
        static class RegistryHelper
        {
            public static readonly string AssemblyRegPath = @"Software";
        }

        /// <summary>
        /// Matches the AppDomain.AssemblyResolve handler signature and returns null when neither
        /// search finds the assembly.
        /// </summary>
        private Assembly AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly executingAssembly;

            var assembly = AppDomain.CurrentDomain.GetAssemblies()
                .ToList().Find(delegate (Assembly assm) { return assm.FullName == args.Name; });
            if (assembly != null)
                return assembly;

            using (var rk = Registry.LocalMachine.OpenSubKey(RegistryHelper.AssemblyRegPath))
            {
                string[] parts = args.Name.Split(',');
                if (rk == null || parts.Length == 0) return null;
                // A missing AppDir value gives an empty directory, which leaves the path as the
                // bare file name.
                string apppath = Path.Combine((string)rk.GetValue(@"AppDir", string.Empty), parts[0] + ".dll");
                if (!File.Exists(apppath)) return null;
                executingAssembly = Assembly.LoadFile(apppath);
            }

            return executingAssembly;
        }
    }
}
