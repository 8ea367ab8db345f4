using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("valdaNiaEditor")]
[assembly: AssemblyProduct("valdaNiaEditor")]
[assembly: AssemblyCompany("Priveren")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: InternalsVisibleTo("valdaNia.Tests")]
