using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;
using valdaNia.Core.Logic;
using valdaNia.Core.Logic.MacroCommands;
using valdaNia.Core.WinApi.Declarations;
using valdaNia.WinUI.Common;
using valdaNia.WinUI.Common.CommandLine;
using valdaNia.WinUI.Common.Connector;
using valdaNia.WinUI.Common.Helpers;
using SHDocVw;
using CommandLineArgs = valdaNia.WinUI.Common.CommandLine.CommandLineArgs;
using System;
using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

internal static class BuildInfo
{
	public static DateTime BuildDate = new DateTime(2019, 11, 8);
}

public sealed partial class SidebarHost : IDisposable
{
	private AssemblyResolveHelper assemblyResolveHelper = new AssemblyResolveHelper();

	private CommandLineArgs commandLineArgs = new CommandLineArgs();

	private ApiCommandArgs apiCommandArgs = new ApiCommandArgs();

	private object syncRoot = new object();

	private ConnectorComAdapter connector;

	private SidebarControl sidebarControl;

	private HostForm hostForm;

	private string lastUrl = string.Empty;

	private object navigateFlags;

	private DateTime lastNavigateTime = DateTime.MinValue;

	private System.Timers.Timer closeTimer;

	private MacroManager macroManager;

	private BrowserLauncher sidebarDocker;

	private WindowAccessor browserHandle;

	private bool detached;

	public SidebarHost(HostForm form)
	{
		hostForm = form;
		sidebarControl = form.GetSidebarControl();
		commandLineArgs = hostForm.ct;
		apiCommandArgs = hostForm.cu;
		InitializeMacroManager();
		CheckScriptingLicense();
		CommonLicenseManager.Instance.IsAutomated = (hostForm.dp() || hostForm.dm());
		SetSidebarDocker(new BrowserLauncher(hostForm.Handle));
		int frameHwnd = 0;
		IESidebarArgs sidebarArgs = new IESidebarArgs();
		new CommandLineParser(Environment.CommandLine, sidebarArgs).Parse();
		if (int.TryParse(sidebarArgs.IEFrameHwnd, NumberStyles.HexNumber, null, out frameHwnd) && frameHwnd != 0)
		{
			SetWebBrowser(GetSidebarDocker().AttachToWindow((IntPtr)frameHwnd));
			GetWebBrowser();
			SetDetached(value: true);
		}
		else
		{
			int timeout = commandLineArgs.Timeout * 2;
			SetWebBrowser(GetSidebarDocker().LaunchBrowser(commandLineArgs.KioskMode, commandLineArgs.IePrivate, hostForm.dp() || hostForm.dm(), timeout));
			SetDetached(value: false);
		}
		IEUtils.IsIEInPrivate = commandLineArgs.IePrivate;
		SetBrowserHandle(new WindowAccessor(GetMacroManager().WebBrowserHwnd));
		StartConnector();
	}

	internal MacroManager GetMacroManager()
	{
		return macroManager;
	}

	internal void SetMacroManager(MacroManager manager)
	{
		macroManager = manager;
	}

	internal BrowserLauncher GetSidebarDocker()
	{
		return sidebarDocker;
	}

	internal void SetSidebarDocker(BrowserLauncher docker)
	{
		sidebarDocker = docker;
	}

	internal WindowAccessor GetBrowserHandle()
	{
		return browserHandle;
	}

	internal void SetBrowserHandle(WindowAccessor accessor)
	{
		browserHandle = accessor;
	}

	internal WebBrowserClass GetWebBrowser()
	{
		return GetMacroManager().WebBrowser;
	}

	internal void SetWebBrowser(WebBrowserClass browser)
	{
		if (GetMacroManager().WebBrowser != browser)
		{
			AttachThreadInputs(GetMacroManager().WebBrowser, browser);
			RewireBrowserEvents(GetMacroManager().WebBrowser, browser);
			GetMacroManager().WebBrowser = browser;
			if (GetMacroManager().WebBrowser != null)
			{
				GetMacroManager().WebBrowserHwnd = (IntPtr)GetMacroManager().WebBrowser.HWND;
			}
		}
	}

	public bool IsDetached()
	{
		return detached;
	}

	public void SetDetached(bool value)
	{
		detached = value;
	}

	protected void ReleaseResources(bool disposing)
	{
		object obj = syncRoot;
		bool lockTaken = default(bool);
		try
		{
			Monitor.Enter(obj, ref lockTaken);
			if (connector != null)
			{
				connector.Shutdown();
				connector = null;
			}
			if (GetSidebarDocker() != null)
			{
				if (IsDetached())
				{
					GetSidebarDocker().ReleaseBrowserProperties();
				}
				else
				{
					GetSidebarDocker().Close();
				}
			}
		}
		finally
		{
			if (lockTaken)
			{
				Monitor.Exit(obj);
			}
		}
	}

	public void Dispose()
	{
		ReleaseResources(disposing: true);
		GC.SuppressFinalize(this);
	}

	public bool TryAttachActiveBrowser()
	{
		WebBrowserClass webBrowserFromHwnd = IEUtils.GetWebBrowserFromHwnd(GetMacroManager().WebBrowserHwnd, true);
		if (webBrowserFromHwnd != null)
		{
			SetWebBrowser(webBrowserFromHwnd);
			if (GetMacroManager().Mode == PlayRecordMode.Record)
			{
				GetMacroManager().Recorder.AddCustomCommand(new TabCommand(GetMacroManager().TabNumber));
			}
			return true;
		}
		return false;
	}

	private void InitializeMacroManager()
	{
		SetMacroManager(MacroManager.Instance);
		GetMacroManager().StatusChanged += OnStatusChanged;
		MacroPlayer player = GetMacroManager().Player;
		player.HostAppResize += delegate(object sender, ResizeEventArgs e)
		{
			int borderWidth = 0;
			int borderHeight = 0;
			GetWebBrowser().ClientToWindow(ref borderWidth, ref borderHeight);
			borderWidth -= 2 * User32Dll.GetSystemMetrics(45);
			borderHeight -= 2 * User32Dll.GetSystemMetrics(46);
			Size clientSize = new Size(GetWebBrowser().Width - borderWidth, GetWebBrowser().Height - borderHeight);
			if (e.Size != clientSize)
			{
				GetWebBrowser().Resizable = true;
				GetWebBrowser().Width = e.Size.Width + borderWidth;
				GetWebBrowser().Height = e.Size.Height + borderHeight;
				if (hostForm.GetSynchronizer().IsFollowingBrowser())
				{
					hostForm.Height = GetWebBrowser().Height;
				}
			}
		};
		player.TabSwitch += OnTabSwitch;
		player.TabOpen += delegate
		{
			EnsureTabsOpen();
			OpenTab(waitForChange: false, "/BIN/");
		};
		player.TabClose += OnTabClose;
		player.TabCloseOthers += OnTabCloseOthers;
		player.TabGetNumber += delegate(object sender, TabGetNumberEventArgs e)
		{
			e.TabNumber = GetBrowserHandle().IndexOfSelectedChild();
		};
	}

	private void AttachThreadInputs(WebBrowserClass oldBrowser, WebBrowserClass newBrowser)
	{
		uint currentThreadId = Kernel32Dll.GetCurrentThreadId();
		if (oldBrowser != null)
		{
			uint windowThreadProcessId = User32Dll.GetWindowThreadProcessId((IntPtr)oldBrowser.HWND, IntPtr.Zero);
			User32Dll.AttachThreadInput(currentThreadId, windowThreadProcessId, attach: false);
		}
		if (newBrowser != null)
		{
			uint windowThreadProcessId2 = User32Dll.GetWindowThreadProcessId((IntPtr)newBrowser.HWND, IntPtr.Zero);
			User32Dll.AttachThreadInput(currentThreadId, windowThreadProcessId2, attach: true);
		}
	}

	private void CheckScriptingLicense()
	{
		if (hostForm.dp() && !CommonLicenseManager.Instance.CanScript)
		{
			using (UnlicensedFeatureForm unlicensedFeatureForm = new UnlicensedFeatureForm())
			{
				unlicensedFeatureForm.CustomText = "Sorry, but the Sidebar requires a valid activation key to play macros.";
				unlicensedFeatureForm.ShowDialog();
			}
		}
	}

	private void StartConnector()
	{
		if (CommonLicenseManager.Instance.CanScript)
		{
			connector = new ConnectorComAdapter(sidebarControl);
			connector.AppEnd += OnConnectorAppEnd;
			try
			{
				connector.Start(apiCommandArgs.AuthorizeAll, apiCommandArgs.PipeUuid, apiCommandArgs.CreatorUuid, (int)hostForm.Handle);
			}
			catch (ConnectorException)
			{
			}
		}
	}

	private void RecreateSidebarControl()
	{
		hostForm.Controls.Remove(sidebarControl);
		sidebarControl.Dispose();
		sidebarControl = new SidebarControl
		{
			Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right),
			AutoValidate = AutoValidate.Disable,
			CurrentMacro = null,
			Location = new Point(0, 0),
			Name = "sidebar",
			Size = new Size(200, 580),
			TabIndex = 0
		};
		hostForm.Controls.Add(sidebarControl);
	}

	private void EnsureTabsOpen()
	{
		if (!GetBrowserHandle().IsAccessible())
		{
			throw new MacroPlaybackException(GetMacroManager().Player.CurrentCommand, "No open tabs found. The Play command requires at least one tab to be open.", -1040, is_warning: false);
		}
	}

	private bool WaitForBrowserChange(WebBrowserClass previousBrowser)
	{
		return GetMacroManager().WaitHelper.WaitUntil(() => GetWebBrowser() != null && GetWebBrowser() != previousBrowser, 500.0, false, true, true);
	}

	private void SwitchToTab(int index)
	{
		MacroPlayer player = GetMacroManager().Player;
		if (index < 0 || index >= GetBrowserHandle().GetLastChildIndex())
		{
			throw new MacroPlaybackException(player.CurrentCommand, "Invalid tab number. There's no tab with such number.");
		}
		if (GetMacroManager().TabNumber == index + 1)
		{
			return;
		}
		WebBrowserClass previousBrowser = GetWebBrowser();
		GetBrowserHandle().ClickChildByIndex(index);
		WaitForBrowserChange(previousBrowser);
	}

	private void OpenTab(bool waitForChange, string url)
	{
		if (GetMacroManager().Mode == PlayRecordMode.Record)
		{
			GetMacroManager().Recorder.AddCustomCommand(new TabCommand("/BIN/"));
		}
		WebBrowserClass webBrowserClass = GetWebBrowser();
		WebBrowserClass webBrowserClass2 = GetWebBrowser();
		object flags = waitForChange ? 65536 : 4096;
		object targetFrameName = Type.Missing;
		object postData = Type.Missing;
		object headers = Type.Missing;
		webBrowserClass2.Navigate(url, ref flags, ref targetFrameName, ref postData, ref headers);
		if (waitForChange)
		{
			WaitForBrowserChange(webBrowserClass);
		}
	}

	private void CloseCurrentTab()
	{
		if (GetBrowserHandle().GetLastChildIndex() <= 1)
		{
			OpenTab(waitForChange: false, "/BIN/");
		}
		WebBrowserClass webBrowserClass = GetWebBrowser();
		GetBrowserHandle().InvokeChildByIndex(GetBrowserHandle().IndexOfSelectedChild());
		WaitForBrowserChange(webBrowserClass);
	}

	private void CloseOtherTabs()
	{
		if (GetMacroManager().Mode == PlayRecordMode.Record)
		{
			GetMacroManager().Recorder.AddCustomCommand(new TabCommand("/CLOSEALLOTHERS"));
			GetBrowserHandle().PressF4();
		}
		int num = GetBrowserHandle().GetLastChildIndex();
		int selected = GetBrowserHandle().IndexOfSelectedChild();
		int num2 = num - 1;
		for (int num3 = num2; num3 >= 0; num3--)
		{
			SwitchToTab(num3);
			if (num3 != selected)
			{
				CloseCurrentTab();
			}
		}
		GetMacroManager().WaitHelper.WaitUntil(HasAtMostOneTab, 500.0, false, true, true);
	}

	private void OnStatusChanged(object sender, StatusChangedEventArgs e)
	{
		try
		{
			if (GetWebBrowser() != null)
			{
				GetWebBrowser().StatusText = e.StatusText;
			}
		}
		catch (COMException)
		{
		}
		catch (Exception)
		{
		}
	}

	private void OnTabSwitch(object sender, TabSwitchEventArgs e)
	{
		if (e.TabNumber != 0)
		{
			EnsureTabsOpen();
		}
		if (GetBrowserHandle().IsAccessible())
		{
			SwitchToTab(e.TabNumber);
		}
	}

	private void OnTabClose(object sender, EventArgs e)
	{
		EnsureTabsOpen();
		CloseCurrentTab();
	}

	private void OnTabCloseOthers(object sender, EventArgs e)
	{
		if (GetBrowserHandle().IsAccessible())
		{
			CloseOtherTabs();
		}
	}

	private void OnBrowserQuit()
	{
		bool fullScreen = GetWebBrowser().FullScreen;
		SetWebBrowser(null);
		if (GetMacroManager().Mode == PlayRecordMode.Record)
		{
			GetMacroManager().Recorder.AddCustomCommand(new TabCommand("/CLOSE"));
		}
		if (closeTimer == null)
		{
			closeTimer = new System.Timers.Timer
			{
				Interval = 500.0
			};
			closeTimer.Elapsed += delegate
			{
				closeTimer.Enabled = false;
				if (fullScreen || AreAllTabsClosed())
				{
					GetMacroManager().Player.BrowserClosed = true;
					GetSidebarDocker().ReleaseBrowserProperties();
					Application.Exit();
				}
			};
		}
		closeTimer.Enabled = true;
	}

	private bool AreAllTabsClosed()
	{
		int num = 0;
		try
		{
			if (GetBrowserHandle() != null)
			{
				num = GetBrowserHandle().GetLastChildIndex();
			}
		}
		catch (Exception)
		{
			return true;
		}
		return num == 0;
	}

	private void OnNewWindow3(ref object ppDisp, ref bool cancel, uint flags, string urlContext, string url)
	{
		if (GetMacroManager().Mode == PlayRecordMode.Record)
		{
			GetMacroManager().Recorder.AddCustomCommand(new CommentCommand("/CONNECT"));
		}
	}

	private void OnBeforeNavigate2(object pDisp, ref object url, ref object flags, ref object targetFrameName, ref object postData, ref object headers, ref bool cancel)
	{
		navigateFlags = flags;
		if (GetMacroManager().Recorder.RecordingSuppressed)
		{
			cancel = true;
		}
		if (GetMacroManager().Mode == PlayRecordMode.Debug)
		{
			GetMacroManager().Player.UninitializeDSPlayback(GetMacroManager().WebBrowser);
		}
	}

	private void OnNavigateComplete2(object pDisp, ref object url)
	{
		if (!(GetWebBrowser() == null) && pDisp == GetWebBrowser().Application)
		{
			DateTime utcNow = DateTime.UtcNow;
			bool flag = (((int)navigateFlags & 0xFF) == 0) ? true : false;
			if (GetMacroManager().Mode == PlayRecordMode.Record && !StringUtils.EqualsNoCase(lastUrl, GetWebBrowser().LocationURL) && flag && (utcNow - lastNavigateTime).TotalMilliseconds > 3000.0)
			{
				MacroRecorder recorder = GetMacroManager().Recorder;
				recorder.AddUrlCommand(GetWebBrowser().LocationURL);
				recorder.OnMacroUpdated();
			}
			lastUrl = GetWebBrowser().LocationURL;
			lastNavigateTime = utcNow;
		}
	}

	private void OnConnectorAppEnd(object sender, EventArgs e)
	{
		GetSidebarDocker().Close();
		hostForm.Close();
	}

	private bool HasAtMostOneTab()
	{
		return GetBrowserHandle().GetLastChildIndex() <= 1;
	}
}

namespace valdaNia.Sidebar.Properties
{
	[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.9.0.0")]
	internal sealed class Settings : ApplicationSettingsBase
	{
		private static Settings defaultInstance = (Settings)SettingsBase.Synchronized(new Settings());

		[UserScopedSetting]
		[SettingsManageability(SettingsManageability.Roaming)]
		[SettingsProvider(typeof(RegistrySettingsProvider))]
		[DefaultSettingValue("True")]
		[DebuggerNonUserCode]
		public bool DockSidebarToIE
		{
			get
			{
				return (bool)this["DockSidebarToIE"];
			}
			set
			{
				this["DockSidebarToIE"] = value;
			}
		}

		public static Settings Default
		{
			get
			{
				return defaultInstance;
			}
		}
	}
}
