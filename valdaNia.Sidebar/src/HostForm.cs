using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using valdaNia.Core.Entities;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Helpers;
using valdaNia.Core.Logic;
using valdaNia.WinUI.Common.CommandLine;
using valdaNia.WinUI.Common.Helpers;
using CommandLineArgs = valdaNia.WinUI.Common.CommandLine.CommandLineArgs;

/// <summary>
/// The sidebar window: holds the SidebarControl, shows the trial reminder where the licence asks
/// for it, docks beside the browser through the BrowserWindowSynchronizer, starts the SidebarHost
/// once its handle exists and then plays the macro or playlist of the command line.
/// </summary>
public class HostForm : Form
{
	internal CommandLineArgs ct;

	internal ApiCommandArgs cu;

	private SidebarControl sidebarControl;

	private SidebarHost sidebarHost;

	private BrowserWindowSynchronizer synchronizer;

	public HostForm(CommandLineArgs commandLineArgs, ApiCommandArgs apiCommandArgs)
	{
		ct = commandLineArgs;
		cu = apiCommandArgs;

		Text = string.IsNullOrEmpty(ct.CustomTitle) ? AssemblyHelper.AssemblyProduct : ct.CustomTitle;
		ClientSize = new Size(200, 580);
		MinimumSize = new Size(180, 300);
		StartPosition = FormStartPosition.Manual;
		Location = new Point(0, 0);
		ShowInTaskbar = !ct.Silent;
		sidebarControl = new SidebarControl
		{
			Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right),
			AutoValidate = AutoValidate.Disable,
			CurrentMacro = null,
			Location = new Point(0, 0),
			Name = "sidebar",
			Size = ClientSize,
			TabIndex = 0
		};
		Controls.Add(sidebarControl);
	}

	/// <summary>The sidebar's main control.</summary>
	internal SidebarControl GetSidebarControl()
	{
		return sidebarControl;
	}

	/// <summary>Started by the scripting interface, which hands over its pipe.</summary>
	internal bool dp()
	{
		return !string.IsNullOrEmpty(cu.PipeUuid);
	}

	/// <summary>Started to play a macro or a playlist from the command line.</summary>
	internal bool dm()
	{
		return !string.IsNullOrEmpty(ct.Macro) || !string.IsNullOrEmpty(ct.Playlist);
	}

	internal BrowserWindowSynchronizer GetSynchronizer()
	{
		return synchronizer;
	}

	internal MacroManager GetMacroManager()
	{
		return sidebarHost != null ? sidebarHost.GetMacroManager() : MacroManager.Instance;
	}

	/// <summary>
	/// Creates the handles of the form and its control before the form is hidden, so the player's
	/// calls marshalled to this window still find it; a macro about to play also needs the
	/// sidebar's tree.
	/// </summary>
	internal void TouchEmbeddedConsoleObjects(bool forPlayingMacro)
	{
		CreateControl();
		sidebarControl.CreateControl();
		if (forPlayingMacro)
		{
			sidebarControl.RefreshMacroTree();
		}
	}

	/// <summary>
	/// The trial reminder where the licence says it is needed, with the trial's days and how the
	/// sidebar was started (NeedsNagScreen reads IsAutomated, which SidebarHost sets only later).
	/// An expired trial (TrialDue below zero) blocks: the reminder cannot be passed and the start
	/// goes no further. Returns whether the start goes on.
	/// </summary>
	private bool ShowTrialReminder()
	{
		CommonLicenseManager licenseManager = CommonLicenseManager.Instance;
		licenseManager.IsAutomated = dp() || dm();
		if (!licenseManager.NeedsNagScreen)
		{
			return true;
		}
		NaggingHelper.Remote remote = dp() ? NaggingHelper.Remote.ScrInterface : (dm() ? NaggingHelper.Remote.CommandLine : NaggingHelper.Remote.No);
		bool block = licenseManager.TrialDue < 0;
		NaggingHelper.ShowNagScreen(licenseManager.TrialDue, this, remote, block);
		return !block;
	}

	protected override void OnLoad(EventArgs e)
	{
		base.OnLoad(e);
		if (!ShowTrialReminder())
		{
			Close();
			return;
		}
		try
		{
			sidebarHost = new SidebarHost(this);
			// The sidebar follows the browser window it launched or attached; with none there is
			// nothing to dock to.
			if (GetMacroManager().WebBrowserHwnd != IntPtr.Zero)
			{
				synchronizer = new BrowserWindowSynchronizer(this);
				synchronizer.SetFollowBrowser(valdaNia.Sidebar.Properties.Settings.Default.DockSidebarToIE);
			}
		}
		catch (Exception ex)
		{
			// Without the browser side the sidebar stays open on its own; the cause is shown.
			Logger.WriteLog(ex.ToString());
			sidebarControl.ShowStatus("The browser could not be attached: " + ex.Message);
		}
		if (dm())
		{
			BeginInvoke(new Action(PlayCommandLine));
		}
	}

	protected override void OnFormClosed(FormClosedEventArgs e)
	{
		if (synchronizer != null)
		{
			synchronizer.Dispose();
		}
		if (sidebarHost != null)
		{
			sidebarHost.Dispose();
		}
		base.OnFormClosed(e);
	}

	/// <summary>
	/// Plays the -macro (or each macro of the -playlist) -loop times with the -variables set; the
	/// sidebar closes when playback ends unless -noexit is given. A macro or playlist that cannot
	/// be found or read is shown instead.
	/// </summary>
	internal void PlayCommandLine()
	{
		MacroPlayer player = GetMacroManager().Player;
		try
		{
			if (ct.Delay)
			{
				player.PlaybackSpeed = PlaybackSpeed.Slow;
			}
			if (!string.IsNullOrEmpty(ct.Playlist))
			{
				foreach (Playlist.PlaylistItem item in PlaylistHelper.ParsePlaylist(ct.Playlist).Items)
				{
					if (sidebarControl.PlayMacro(FindMacro(item.Macro), item.Loop, ParseVariables(ct.Variables)) != (int)MacroErrorCodes.Ok)
					{
						break;
					}
				}
			}
			else
			{
				sidebarControl.PlayMacro(FindMacro(ct.Macro), ct.Loop, ParseVariables(ct.Variables));
			}
		}
		catch (Exception ex)
		{
			sidebarControl.ShowStatus(ex.Message);
			return;
		}
		if (!ct.NoExit)
		{
			Close();
		}
	}

	/// <summary>A macro path relative to the Macros folder, or a full path.</summary>
	private Macro FindMacro(string path)
	{
		string relativePath = StringUtils.DequoteString(path);
		if (!relativePath.EndsWith(MacroNode.Constants.MacroExtension, StringComparison.OrdinalIgnoreCase))
		{
			relativePath += MacroNode.Constants.MacroExtension;
		}
		if (Path.IsPathRooted(relativePath))
		{
			return new Macro(relativePath);
		}
		Macro macro = GetMacroManager().RootMacroNode.Find(relativePath) as Macro;
		if (macro == null)
		{
			throw new FileNotFoundException("Macro not found: " + relativePath, relativePath);
		}
		return macro;
	}

	private static System.Collections.Generic.List<(string, string)> ParseVariables(string variables)
	{
		if (string.IsNullOrEmpty(variables))
		{
			return null;
		}
		var result = new System.Collections.Generic.List<(string, string)>();
		foreach ((string name, string value) in CommandLineParser.ParseOrderedListParameter(variables))
		{
			result.Add((StringUtils.DequoteString(name), StringUtils.DequoteString(value)));
		}
		return result;
	}
}
