using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using valdaNia.Core.Helpers;
using valdaNia.WinUI.Common;
using valdaNia.WinUI.Common.CommandLine;
using CommandLineArgs = valdaNia.WinUI.Common.CommandLine.CommandLineArgs;
using CommandLineAliasAttribute = valdaNia.WinUI.Common.CommandLine.CommandLineAliasAttribute;

internal static class SidebarProgram
{
	/// <summary>
	/// Reads the command line into the switches of the sidebar and of the scripting interface,
	/// shows the switches for -help, else runs the sidebar window.
	/// </summary>
	[STAThread]
	private static void Main()
	{
		Application.EnableVisualStyles();
		Application.SetCompatibleTextRenderingDefault(false);
		Application.ThreadException += delegate(object sender, ThreadExceptionEventArgs e)
		{
			Logger.WriteLog(e.Exception.ToString());
			MessageBox.Show(e.Exception.Message, AssemblyHelper.AssemblyProduct, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		};

		CommandLineArgs commandLineArgs;
		ApiCommandArgs apiCommandArgs;
		try
		{
			commandLineArgs = ParseCommandLine<CommandLineArgs>(Environment.CommandLine);
			apiCommandArgs = ParseCommandLine<ApiCommandArgs>(Environment.CommandLine);
		}
		catch (ArgumentException ex)
		{
			MessageBox.Show(ex.Message, AssemblyHelper.AssemblyProduct, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return;
		}

		if (commandLineArgs.Help)
		{
			using (CliHelpForm helpForm = new CliHelpForm())
			{
				helpForm.Populate(GetSwitchHelp(typeof(CommandLineArgs)));
				Application.Run(helpForm);
			}
			return;
		}

		// Windows finds the connector's COM server through its registration; under Mono the
		// stand-in (stubs/Connector) enters itself for the connector's CLSID.
		IIMCONNECTORLib.ConnectorServer.Register();

		// The sidebar's own settings, read through their registry provider.
		valdaNia.Sidebar.Properties.Settings.Default.Reload();
		Application.Run(new HostForm(commandLineArgs, apiCommandArgs));
	}

	internal static T ParseCommandLine<T>(string commandLine) where T : new()
	{
		T args = new T();
		new CommandLineParser(commandLine, args).Parse();
		return args;
	}

	/// <summary>Each switch with its aliases and description, from the attributes of the arguments class.</summary>
	internal static Dictionary<string, (string[] Synonyms, string Description)> GetSwitchHelp(Type argsType)
	{
		var help = new Dictionary<string, (string[] Synonyms, string Description)>();
		foreach (PropertyInfo property in argsType.GetProperties())
		{
			var switchAttribute = (CommandLineSwitchAttribute)Attribute.GetCustomAttribute(property, typeof(CommandLineSwitchAttribute));
			if (switchAttribute == null)
			{
				continue;
			}
			var aliasAttribute = (CommandLineAliasAttribute)Attribute.GetCustomAttribute(property, typeof(CommandLineAliasAttribute));
			help["-" + switchAttribute.Name] = (aliasAttribute?.Aliases, switchAttribute.Description);
		}
		return help;
	}
}
