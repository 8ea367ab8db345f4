/*
 * Resolves an assembly request by first returning an already loaded assembly whose full name
 * matches exactly. Failing that, it loads a file named after the requested simple name from a
 * folder read from a LocalMachine registry key.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;

internal sealed class AssemblyResolver
{
	private sealed class AssemblyNameMatcher
	{
		public ResolveEventArgs args;

		public bool MatchesName(System.Reflection.Assembly assembly)
		{
			return assembly.FullName == args.Name;
		}
	}

	private static class RegistryPaths
	{
		public static readonly string InstallPathKey = StringTable.act(-1313123376);
	}

	private System.Reflection.Assembly ResolveAssembly(object sender, ResolveEventArgs args)
	{
		AssemblyNameMatcher matcher = default(AssemblyNameMatcher);
		matcher = new AssemblyNameMatcher();
		matcher.args = args;
		System.Reflection.Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
		System.Reflection.Assembly assembly = (from a in assemblies
			where matcher.MatchesName(a)
			select a).FirstOrDefault();
		if (assembly != null)
		{
			return assembly;
		}
		string[] array = matcher.args.Name.Split(new char[1] { ',' });
		RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(RegistryPaths.InstallPathKey);
		if (registryKey == null || array.Length == 0)
		{
			return null;
		}
		// A missing value yields an empty folder, so the file is then looked up relative to the
		// current directory.
		string path = (string)registryKey.GetValue(StringTable.act(-1313121148), string.Empty);
		string text = Path.Combine(path, array[0] + StringTable.act(-1313121130));
		if (!File.Exists(text))
		{
			return null;
		}
		return System.Reflection.Assembly.LoadFile(text);
	}
}
