using System.Reflection;
using System.Runtime.CompilerServices;

// The program's name as its texts give it (valdaNia.Sidebar.exe); the file is installrip32.exe.
[assembly: AssemblyTitle("valdaNia.Sidebar")]
[assembly: AssemblyProduct("valdaNia.Sidebar")]
[assembly: InternalsVisibleTo("valdaNia.Tests")]
