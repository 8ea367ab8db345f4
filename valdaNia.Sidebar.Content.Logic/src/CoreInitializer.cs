/*
 * Binds a sidebar to the Internet Explorer tab it lives in and connects the shared MacroManager to
 * that tab's browser. The constructor subscribes to the manager's player events and starts a timed
 * lookup of the active tab's content window. SetActiveTabHandle then hands that window to
 * ScheduleReattach, which registers the browser in a COM global interface table, reads it back and
 * passes it to SetBrowser. The first successful reattach runs the one-time setup in
 * InitializeOnce. Tab commands played from macros flow through OnTabSwitch, OnTabClose and the
 * TabOpen handler, which wait for a reattach to replace the current browser.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Web;
using Accessibility;
using SHDocVw;
using Microsoft.Win32;
using System.Security.AccessControl;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;
using valdaNia.Core.WinApi.Declarations;
using valdaNia.Core.ComInterop.Interfaces;
using valdaNia.Core.ComInterop;
using valdaNia.Core.Logic.MacroCommands;
using valdaNia.Core.WinAPI.Structs;
using valdaNia.Core;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Logic;
using valdaNia.WinUI.Common;
using valdaNia.WinUI.Common.Connector;
using valdaNia.Sidebar.Content.Helpers;
using HRESULT = valdaNia.Core.Helpers.ComInterop.HRESULT;

namespace valdaNia.Sidebar.Content.Logic
{
    public partial class CoreInitializer : IDisposable
    {

        private const uint WM_CLOSE = 0x0010;

        /// <summary>
        /// Static, so every instance shares one table; GetBrowserFromGlobalTable replaces it on
        /// each call and Dispose releases it.
        /// </summary>
        private static IGlobalInterfaceTable globalInterfaceTable;

        private IETabWrapper tabWrapper;

        private ConnectorComAdapter connectorAdapter;

        private IntPtr ieFrameHwnd;

        /// <summary>
        /// Tab count recorded by SetBrowser and by a non-command OpenTab; a value of 1 with a
        /// current count of 1 or less is read as the last tab closing.
        /// </summary>
        private int lastTabCount;

        /// <summary>
        /// Set when the browser's window state changes; forces SwitchTab to activate and wait even
        /// when the tab number already matches, and is cleared by every SetBrowser call.
        /// </summary>
        private bool browserOutdated;

        /// <summary>
        /// True only while SwitchTab waits for the new browser, so OnWindowStateChanged treats
        /// every state change in that time as a switch.
        /// </summary>
        private bool switchingTab;

        private bool initialized;

        private Timer activeTabTimer;

        private object activeTabLock = new object();

        private object browserLock = new object();

        private object syncLock = new object();

        private object globalTableLock = new object();

        private object disposeLock = new object();

        /// <summary>
        /// Boxed Flags from the last BeforeNavigate2, read by OnNavigateComplete2 to decide whether
        /// to record a URL.
        /// </summary>
        private object lastNavigateFlags;

        private string lastRecordedUrl = string.Empty;

        private DateTime lastNavigateTime = DateTime.MinValue;

        private IntPtr activeTabHandle;

        private Dictionary<WebBrowserClass, DWebBrowserEvents2_OnQuitEventHandler> quitHandlers = new Dictionary<WebBrowserClass, DWebBrowserEvents2_OnQuitEventHandler>();

        private SidebarWindow sidebar;

        private MacroManager macroManager;

        /// <summary>
        /// Anonymous handlers are kept in fields because Dispose must remove the same delegate
        /// instances it added.
        /// </summary>
        private TabOpenEventHandler tabOpenHandler;

        private TabGetNumberEventHandler tabGetNumberHandler;

        public CoreInitializer(SidebarWindow sidebarWindow, IntPtr hWndIEFrame)
        {
            this.SetSidebar(sidebarWindow);
            this.ieFrameHwnd = hWndIEFrame;
            // The manager and its event handlers must exist before the tab lookup below can attach
            // a browser to it.
            this.InitializeMacroManager();
            this.tabWrapper = new IETabWrapper(this.ieFrameHwnd);
            this.UpdateActiveTabHwnd(false);
            // Stealth applies only to non-trial licenses with the setting on; the user agent call
            // receives the opposite value.
            bool flag = !MacroManager.Licensor.IsTrial && Settings.Default.StealthMode;
            UserAgentHelper.SetDefaultUserAgent(!flag);
            MacroManager.Licensor.CheckForUpdates(MacroManager.HostAppType);
        }

        internal SidebarWindow GetSidebar()
        {
            return this.sidebar;
        }

        internal void SetSidebar(SidebarWindow sidebarWindow)
        {
            this.sidebar = sidebarWindow;
        }

        public MacroManager MacroManager
        {
            get
            {
                return this.macroManager;
            }
            set
            {
                this.macroManager = value;
            }
        }

        internal WebBrowserClass GetBrowser()
        {
            return this.MacroManager.WebBrowser;
        }

        internal void SetBrowser(WebBrowserClass value)
        {
            // The lock covers the whole swap, so event hooks are never attached to two browsers at
            // once from two threads.
            lock (this.browserLock)
            {
                WebBrowserClass oldBrowser = this.MacroManager.WebBrowser;
                if (oldBrowser != value)
                {
                    if (oldBrowser != null)
                        this.HookBrowserEvents(oldBrowser, false);
                    this.MacroManager.WebBrowser = value;
                    // The browser's HWND is narrowed through int into an IntPtr; a null browser
                    // stores IntPtr.Zero.
                    this.MacroManager.WebBrowserHwnd = (value != null ? new IntPtr((int)value.HWND) : IntPtr.Zero);
                    if (value != null)
                        this.HookBrowserEvents(value, true);
                    this.lastTabCount = this.tabWrapper.GetTabCount();
                }
                // Cleared even when the same browser is set again, which lets SwitchTab skip a
                // later switch to this tab.
                this.browserOutdated = false;
            }
        }

        internal IntPtr GetActiveTabHandle()
        {
            return this.activeTabHandle;
        }

        internal void SetActiveTabHandle(IntPtr value)
        {
            if (this.activeTabHandle != value)
            {
                this.activeTabHandle = value;
                // Only a content window of class "Internet Explorer_Server" is kept; any other
                // handle is replaced by zero before the reattach is scheduled.
                if (new WindowWrapper(this.activeTabHandle).ClassName != "Internet Explorer_Server")
                    this.activeTabHandle = IntPtr.Zero;
                // Starts the first reattach attempt with retry counter 0.
                this.ScheduleReattach(0);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            lock (this.disposeLock)
            {
                // A pending lookup of the active tab would attach a browser to the closed core.
                if (this.activeTabTimer != null)
                    this.activeTabTimer.Dispose();
                if (disposing)
                {
                    // The engine outlives this window, so its handlers on the shared manager go.
                    this.MacroManager.StatusChanged -= new StatusChangedEventHandler(this.OnStatusChanged);
                    MacroPlayer macroPlayer = this.MacroManager.Player;
                    // Method-group delegates compare equal by target and method, so new instances
                    // here remove the ones added in InitializeMacroManager.
                    macroPlayer.HostAppResize -= new ResizeEventHandler(this.OnHostAppResize);
                    macroPlayer.TabSwitch -= new TabSwitchEventHandler(this.OnTabSwitch);
                    macroPlayer.TabOpen -= this.tabOpenHandler;
                    macroPlayer.TabClose -= new TabCloseEventHandler(this.OnTabClose);
                    macroPlayer.TabCloseOthers -= new TabCloseOthersEventHandler(this.OnTabCloseOthers);
                    macroPlayer.TabGetNumber -= this.tabGetNumberHandler;
                    if (this.GetBrowser() != null)
                    {
                        // Stops playback and pumps pending messages without removing them, so the
                        // stop is processed while the browser is still attached.
                        this.MacroManager.Player.PlayStop();
                        WaitHelper.RunMessageLoop(PeekMessageOption.PM_NOREMOVE);
                    }
                }
                if (globalInterfaceTable != null)
                {
                    Marshal.ReleaseComObject(globalInterfaceTable);
                    globalInterfaceTable = null;
                }
                if (this.connectorAdapter != null)
                {
                    this.connectorAdapter.Shutdown();
                    this.connectorAdapter = null;
                }
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With immediate set, a successful lookup returns at once; otherwise, or if that lookup
        /// fails, a one-shot 500 ms Windows Forms timer retries it on the UI thread.
        /// </summary>
        public void UpdateActiveTabHwnd(bool immediate)
        {
            lock (this.activeTabLock)
            {
                if (immediate)
                {
                    if (this.TryUpdateActiveTab())
                        return;
                }
                if (this.activeTabTimer == null)
                    this.activeTabTimer = new Timer();
                else
                    this.activeTabTimer.Enabled = false;
                this.activeTabTimer.Enabled = true;
                this.activeTabTimer.Interval = 500;
                this.activeTabTimer.Tick += delegate(object sender, EventArgs e)
                {
                    this.activeTabTimer.Enabled = false;
                    this.TryUpdateActiveTab();
                };
            }
        }

        /// <summary>
        /// Attaches the browser of the active tab; value counts retries, and each failure schedules
        /// another try 500 ms later until value reaches 10, so there are at most 11 attempts.
        /// </summary>
        internal void ScheduleReattach(int value)
        {
            IntPtr activeTabHwnd = this.GetLiveTabHandle(this.GetActiveTabHandle());
            if (activeTabHwnd == IntPtr.Zero)
                return;
            try
            {
                // Registration and read-back run through InvokeHelper because the table cookie
                // must be stored and used on the thread that owns the sidebar.
                this.MacroManager.InvokeHelper.Invoke(delegate
                {
                    this.GetSidebar().RegisterBrowserInGlobalTable(activeTabHwnd);
                    this.SetBrowser(this.GetBrowserFromGlobalTable());
                });
                // Runs after SetBrowser because its steps read GetBrowser().LocationURL and call
                // the browser.
                this.InitializeOnce();
                if (this.MacroManager.IsRecording())
                    this.MacroManager.Recorder.AddCustomCommand(new TabCommand(this.MacroManager.TabNumber));
            }
            catch (Exception ex)
            {
                // Any exception in the steps above, including the one thrown when no cookie exists
                // yet, lands here and leads to a retry.
                if (value >= 10)
                    return;
                Timer timer = new Timer();
                timer.Enabled = true;
                timer.Interval = 500;
                timer.Tick += delegate(object sender, EventArgs e)
                {
                    timer.Enabled = false;
                    // The prefix increment passes the next count, e.g. the tick after the attempt
                    // with 3 calls ScheduleReattach(4).
                    this.ScheduleReattach(++value);
                };
            }
        }

        /// <summary>
        /// The flag is set before the steps, so if one throws, ScheduleReattach retries the attach
        /// but these steps are not run again.
        /// </summary>
        private void InitializeOnce()
        {
            if (this.initialized)
                return;
            this.initialized = true;
            this.HideSidebarOnLicenseError();
            this.StartConnector();
            if (!IEUtils.Is64BitIEFrame())
                this.DisableCompatibilityView();
            this.MoveToolbarButton();
        }

        /// <summary>
        /// Waits up to 5000 ms for the active tab window to become hidden, then refreshes the
        /// active tab unless the last tab was the one that closed.
        /// </summary>
        internal void WaitForWindowClose()
        {
            bool flag1 = this.MacroManager.WaitHelper.WaitUntil(() => !User32Dll.IsWindowVisible(this.GetActiveTabHandle()), 5000d, false, true);
            int tabCount = this.tabWrapper.GetTabCount();
            if (this.lastTabCount == 1 && tabCount <= 1)
                return;
            this.UpdateActiveTabHwnd(true);
        }

        private void InitializeMacroManager()
        {
            bool flag;
            HRESULT ret;
            // The manager is a shared singleton, which is why Dispose must detach every handler
            // added here.
            this.MacroManager = MacroManager.Instance;
            if (VersionHelper.IsWindowsVistaOrLater())
            {
                // Protected mode is checked only on Vista or later, and only an S_OK result with
                // the flag set marks the manager.
                ret = (HRESULT)(IeFrameDll.IEIsProtectedModeProcess(out flag));
                if (ret == HRESULT.S_OK && flag == true)
                    this.MacroManager.IsIEProtectedMode = true;
            }
            this.MacroManager.StatusChanged += new StatusChangedEventHandler(this.OnStatusChanged);
            MacroPlayer macroPlayer = this.MacroManager.Player;
            macroPlayer.HostAppResize += new ResizeEventHandler(this.OnHostAppResize);
            macroPlayer.TabSwitch += new TabSwitchEventHandler(this.OnTabSwitch);
            // Opening a tab from the player needs tabbed browsing and navigates to about:blank
            // with fromCommand false, so it records no TAB T line.
            macroPlayer.TabOpen += this.tabOpenHandler = delegate(object sender, TabEventArgs e)
            {
                this.EnsureTabbedBrowsing();
                this.OpenTab(false, "about:blank");
            };
            macroPlayer.TabClose += new TabCloseEventHandler(this.OnTabClose);
            macroPlayer.TabCloseOthers += new TabCloseOthersEventHandler(this.OnTabCloseOthers);
            // Reports the wrapper's active index as returned, without the +1 used for the TAB T
            // line in OpenTab.
            macroPlayer.TabGetNumber += this.tabGetNumberHandler = delegate(object sender, TabGetNumberEventArgs e)
            {
                TabGetNumberEventArgs tabGetNumberEventArgs = e;
                int activeTabIndex = this.tabWrapper.GetActiveTabIndex();
                tabGetNumberEventArgs.TabNumber = activeTabIndex;
            };
        }

        /// <summary>
        /// Reads connection settings from the query of the browser's current URL: text after the
        /// first '?' is parsed, and a URL without '?' is parsed whole.
        /// </summary>
        private void StartConnector()
        {
            string locationURL = this.GetBrowser().LocationURL;
            int startIndex = locationURL.IndexOf('?');
            if (startIndex >= 0)
                locationURL = locationURL.Remove(0, startIndex + 1);
            NameValueCollection nameValueCollection = HttpUtility.ParseQueryString(locationURL);
            // Both conn and code must be non-empty to enter automated mode; appid, when present,
            // becomes the license key and the sidebar is rebuilt with it.
            if (!string.IsNullOrEmpty(nameValueCollection["conn"]) && !string.IsNullOrEmpty(nameValueCollection["code"]))
            {
                ApplicationLicenseProvider licensor = this.MacroManager.Licensor;
                licensor.IsAutomated = true;
                if (!string.IsNullOrEmpty(nameValueCollection["appid"]))
                {
                    licensor.LicenseKey = nameValueCollection["appid"];
                    licensor.ValidateLicense();
                    this.ReloadSidebar();
                }
                // If the license still forbids scripting, the user is told and the key is reset to
                // empty and validated again.
                if (!licensor.CanScript)
                {
                    using (UnlicensedFeatureForm unlicensedFeatureForm = new UnlicensedFeatureForm())
                    {
                        unlicensedFeatureForm.CustomText = "The browser connection has been unsuccessful";
                        unlicensedFeatureForm.ShowDialog();
                    }
                    licensor.LicenseKey = string.Empty;
                    licensor.ValidateLicense();
                }
            }
            if (!this.MacroManager.Licensor.CanScript)
                return;
            // Reached whenever scripting is allowed, also without conn or code, in which case the
            // missing keys are passed to Start as null.
            this.connectorAdapter = new ConnectorComAdapter(this.GetSidebar().GetSidebarControl());
            this.connectorAdapter.AppEnd += delegate(object sender, EventArgs e)
            {
                this.CloseBrowserWindow();
            };
            try
            {
                // The first argument is true when the application parameter equals "IE" ignoring
                // case; the sidebar control handle is passed as an int.
                this.connectorAdapter.Start(StringUtils.EqualsNoCase("IE", nameValueCollection["application"]), nameValueCollection["conn"], nameValueCollection["code"], (int)this.GetSidebar().GetSidebarControl().Handle);
            }
            catch (ConnectorException ex)
            {
            }
        }

        /// <summary>
        /// PostMessage queues WM_CLOSE for the browser window and returns without waiting for it to
        /// close.
        /// </summary>
        private void CloseBrowserWindow()
        {
            IntPtr closeHwnd = User32Dll.PostMessage((IntPtr)this.GetBrowser().HWND, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
        }

        private bool TryUpdateActiveTab()
        {
            // The active tab's document view holds the content window (Internet Explorer_Server)
            // that SetActiveTabHandle takes.
            IntPtr activeTabHwnd = User32Dll.FindWindowEx(IEUtils.GetActiveTabHwnd(this.ieFrameHwnd, true), IntPtr.Zero, ExplorerConstants.InternetExplorerServer, null);
            if (activeTabHwnd != IntPtr.Zero)
            {
                this.SetActiveTabHandle(activeTabHwnd);
                return true;
            }
            return false;
        }

        /// <summary>
        /// When the licensor reports an error, the browser bar with the GUID below is hidden; the
        /// same GUID is shown again by OnHostAppResize.
        /// </summary>
        private void HideSidebarOnLicenseError()
        {
            object visible = (object)false;
            if (string.IsNullOrEmpty(this.MacroManager.Licensor.Error))
                return;
            object str = new Guid("{0998ce6b-fd86-4779-8add-bb66148e8ef7}").ToString("B");
            object missing = Missing.Value;
            this.GetBrowser().ShowBrowserBar(ref str, ref visible, ref missing);
        }

        /// <summary>
        /// Destroy and create run here, but adding the control back is queued through InvokeHelper
        /// in RestoreSidebar.
        /// </summary>
        private void ReloadSidebar()
        {
            this.GetSidebar().Destroy();
            this.GetSidebar().CreateSidebarControl();
            this.MacroManager.InvokeHelper.Invoke(new Action(this.RestoreSidebar));
        }

        /// <summary>
        /// Runs only for a non-64-bit frame; the registry value is set before the prompt, so
        /// choosing Cancel still leaves it at "0".
        /// </summary>
        private void DisableCompatibilityView()
        {
            using (RegistryKey subKey = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Internet Explorer\\BrowserEmulation", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.QueryValues | RegistryRights.SetValue))
            {
                // A missing value converts to an empty string rather than "0", so it also leads to
                // writing "0".
                if (subKey == null || Convert.ToString(subKey.GetValue("ConvertToInternetExplorer7")) == "0")
                    return;
                subKey.SetValue("ConvertToInternetExplorer7", (object)"0", RegistryValueKind.String);
                if (MessageBox.Show("Internet Explorer 8 or later is running in compatibility view now.\nSince valdaNia is not a legacy program, we need to switch off the mode. Would you like to restart Internet Explorer to apply changes?", AssemblyHelper.AssemblyProduct, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                    return;
                string locationUrl = this.GetBrowser().LocationURL;
                if (locationUrl == null)
                    locationUrl = string.Empty;
                string arguments = locationUrl.Length > 0 ? "\"" + locationUrl.Replace("\"", "%22") + "\"" : locationUrl;
                // The close message is posted before the new process starts, so the restarted
                // browser opens the same page.
                this.CloseBrowserWindow();
                ProcessStartInfo processStartInfo = new ProcessStartInfo();
                processStartInfo.FileName = "iexplore.exe";
                processStartInfo.Arguments = arguments;
                processStartInfo.UseShellExecute = true;
                Process.Start(processStartInfo);
            }
        }

        private void MoveToolbarButton()
        {
            string locationUrl = this.GetBrowser().LocationURL;
            // Applies only before IE 9, and only when the URL's query has browser exactly equal to
            // "IE".
            if (IEUtils.IEVersionMajor >= 9 || string.IsNullOrEmpty(locationUrl))
                return;
            int num = locationUrl.IndexOf('?');
            if (num >= 0)
                locationUrl = locationUrl.Remove(0, num + 1);
            NameValueCollection nameValueCollection = HttpUtility.ParseQueryString(locationUrl);
            if (!(nameValueCollection["browser"] == "IE"))
                return;
            try
            {
                // Any failure while moving the button is caught and leaves the toolbar as it was.
                IEToolbarHelper.MoveButton("DSValdaniaIEToolbar.ToolbarButton", 0);
            }
            catch (Exception ex)
            {
            }
        }

        private WebBrowserClass GetBrowserFromGlobalTable()
        {
            lock (this.globalTableLock)
            {
                // The cookie is read from the user-data slot (index -21, GWLP_USERDATA) of the
                // bar's window; zero means nothing was registered yet, so an exception is
                // thrown and ScheduleReattach's retry path handles it.
                uint dwCookie = (uint)((int)User32Dll.GetWindowLongPtr(this.GetSidebar().Handle, -21));
                if (dwCookie != 0U)
                {
                    if (globalInterfaceTable != null)
                        Marshal.ReleaseComObject(globalInterfaceTable);
                    // A new table object is created on every call after releasing the previous one
                    // held in the shared static field.
                    globalInterfaceTable = new StdGlobalInterfaceTable() as IGlobalInterfaceTable;
                    if (globalInterfaceTable == null)
                        throw new InvalidOperationException();
                    object ppv;
                    try
                    {
                        globalInterfaceTable.GetInterfaceFromGlobal(dwCookie, ref ExplorerGUIDs.IID_IWebBrowser2, out ppv);
                    }
                    catch (COMException ex)
                    {
                        // That one COM error code returns null, so SetBrowser detaches the old
                        // browser and stores none; any other COM error goes to the caller.
                        if ((unchecked((uint)ex.ErrorCode)) == 0x80010001)
                            return null;
                        throw;
                    }
                    // The raw interface is wrapped as WebBrowserClass so its events and properties
                    // can be used.
                    return (WebBrowserClass)Marshal.CreateWrapperOfType(ppv, typeof(WebBrowserClass));
                }
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// index is zero-based while the manager's TabNumber is one-based, e.g. index 2 is skipped
        /// when TabNumber is 3 and the browser is not outdated.
        /// </summary>
        private void SwitchTab(int index)
        {
            MacroPlayer macroPlayer = this.MacroManager.Player;
            if (index < 0 || index >= this.tabWrapper.GetTabCount())
                throw new MacroPlaybackException(macroPlayer.CurrentCommand, "Tab with given index does not exist");
            if (this.MacroManager.TabNumber == index + 1 && !this.browserOutdated)
                return;
            WebBrowserClass webBrowserClass = this.GetBrowser();
            this.tabWrapper.ActivateTab(index);
            this.switchingTab = true;
            // Waits up to 5000 ms for a reattach triggered by the activation to replace the
            // browser; switchingTab is set only for this wait.
            bool flag = this.MacroManager.WaitHelper.WaitUntil(() => this.GetBrowser() != webBrowserClass, 5000d, false, true);
            this.switchingTab = false;
        }

        /// <summary>
        /// Opens a tab by navigating the current browser with flag value 2048 when called from a
        /// command and 4096 otherwise.
        /// </summary>
        private void OpenTab(bool fromCommand, string url)
        {
            // The OPEN command is recorded before navigating, so it precedes the TAB T line added
            // later.
            if (this.MacroManager.Mode == PlayRecordMode.NORMAL)
                this.MacroManager.Recorder.AddCustomCommand(new TabCommand("OPEN"));
            WebBrowserClass webBrowserClass = this.GetBrowser();
            object flags = fromCommand ? 2048 : 4096;
            object targetFrameName = Missing.Value;
            object postData = Missing.Value;
            object headers = Missing.Value;
            this.GetBrowser().Navigate(url, ref flags, ref targetFrameName, ref postData, ref headers);
            if (fromCommand)
            {
                // The TAB T line uses the active index plus one after waiting up to 5000 ms for
                // the browser to change, e.g. active index 1 records "TAB T=2".
                bool flag = this.MacroManager.WaitHelper.WaitUntil(() => this.GetBrowser() != webBrowserClass, 5000d, false, true);
                if (this.MacroManager.Mode != PlayRecordMode.NORMAL)
                    return;
                string cmdLine = string.Format("TAB T={0}", this.tabWrapper.GetActiveTabIndex() + 1);
                this.MacroManager.Recorder.AddCustomCommand(new TabCommand(cmdLine));
            }
            else
                this.lastTabCount = this.tabWrapper.GetTabCount();
        }

        private void CloseActiveTab()
        {
            // With one tab or none, a blank tab is opened first so that a tab remains after the
            // close.
            if (this.tabWrapper.GetTabCount() <= 1)
                this.OpenTab(false, "about:blank");
            this.tabWrapper.CloseTab(this.tabWrapper.GetActiveTabIndex());
            WebBrowserClass webBrowserClass = this.GetBrowser();
            // The browser is captured after CloseTab, and the wait ends once a reattach replaces
            // it or 5000 ms pass.
            bool flag = this.MacroManager.WaitHelper.WaitUntil(() => this.GetBrowser() != webBrowserClass, 5000d, false, true);
        }

        private void CloseOtherTabs()
        {
            if (this.MacroManager.Mode == PlayRecordMode.NORMAL)
                this.MacroManager.Recorder.AddCustomCommand(new TabCommand("CLOSE ONLY"));
            this.tabWrapper.CloseOtherTabs();
        }

        private void EnsureTabbedBrowsing()
        {
            if (this.tabWrapper.IsTabbedBrowsingEnabled)
                return;
            // Throws with code -1040 when tabbed browsing is off, which stops playback of the
            // current command.
            throw new MacroPlaybackException(this.MacroManager.Player.CurrentCommand, "Tabbed browsing disabled", -1040, false);
        }

        private void OnWindowStateChanged(uint windowStateFlags, uint validFlagsMask)
        {
            // Only bit 1 is examined, and only when the mask marks that bit valid.
            if ((validFlagsMask & 1) == 0)
                return;
            bool flag = (windowStateFlags & 1) != 0;
            // During a switch every change marks the browser outdated; otherwise only a change
            // with the bit cleared does, and a set bit is ignored.
            if (this.switchingTab)
            {
                this.browserOutdated = true;
                this.UpdateActiveTabHwnd(false);
            }
            else
            {
                if (flag)
                    return;
                this.browserOutdated = true;
                this.UpdateActiveTabHwnd(false);
            }
        }

        private void OnNavigationStarting(ref object URL, ref bool Cancel, uint nFlags, string targetFrameName, string postDataText)
        {
            if (this.MacroManager.Mode != PlayRecordMode.NORMAL)
                return;
            this.MacroManager.Recorder.AddCustomCommand(new CommentCommand("WB BEFORENAVIG2"));
        }

        private void OnQuit()
        {
            // Quit handling is queued through InvokeHelper so it runs on the thread that owns the
            // sidebar.
            this.MacroManager.InvokeHelper.Invoke(new Action(this.HandleQuit));
        }

        private void HandleQuit()
        {
            WebBrowserClass webBrowserClass = null;
            int tabCount = this.tabWrapper.GetTabCount();
            // Going from one tab to at most one is treated as the whole browser closing, and the
            // player is told so.
            if (this.lastTabCount == 1 && tabCount <= 1)
                this.MacroManager.Player.BrowserClosed = true;
            // Searches the registered quit handlers for one whose method is HandleQuit and takes
            // its browser as the one that quit.
            foreach (KeyValuePair<WebBrowserClass, DWebBrowserEvents2_OnQuitEventHandler> keyValuePair in this.quitHandlers)
            {
                if ((MethodBase)keyValuePair.Value.Method == MethodBase.GetCurrentMethod())
                {
                    webBrowserClass = keyValuePair.Key;
                    break;
                }
            }
            this.HookBrowserEvents(this.GetBrowser(), false);
            this.MacroManager.DetachBrowserEvents();
            // A found browser other than the current one ends handling here, after events were
            // already unhooked.
            if (webBrowserClass != null && webBrowserClass != this.GetBrowser())
                return;
            this.WaitForWindowClose();
            // The CLOSE tab command is recorded only in NORMAL mode and only after waiting for the
            // window to close.
            if (this.MacroManager.Mode != PlayRecordMode.NORMAL)
                return;
            this.MacroManager.Recorder.AddCustomCommand(new TabCommand("CLOSE"));
        }

        private void OnBeforeNavigate2(object pDisp, ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers, ref bool Cancel)
        {
            this.lastNavigateFlags = Flags;
            // Suppressed recording cancels the navigation itself, not only its recording.
            if (this.MacroManager.Recorder.RecordingSuppressed)
                Cancel = true;
            if (this.MacroManager.Mode == PlayRecordMode.DSREPLAY)
                this.MacroManager.Player.UninitializeDSPlayback(this.MacroManager.WebBrowser);
        }

        /// <summary>
        /// Records a URL only when the last flags equal int 0, the URL differs from the last one
        /// recorded ignoring case, and more than 3000 ms passed since the previous completion.
        /// </summary>
        private void OnNavigateComplete2(object pDisp, ref object URL)
        {
            // Only completions whose dispatch object is the current browser's Application object
            // count; other sources are ignored.
            if (this.GetBrowser() == null || pDisp != this.GetBrowser().Application)
                return;
            DateTime now = DateTime.UtcNow;
            if (this.MacroManager.Mode == PlayRecordMode.NORMAL)
            {
                if (!StringUtils.EqualsNoCase(this.lastRecordedUrl, this.GetBrowser().LocationURL) && object.Equals(this.lastNavigateFlags, 0) && (now - this.lastNavigateTime).TotalMilliseconds > 3000.0)
                {
                    MacroRecorder macroRecorder = this.MacroManager.Recorder;
                    macroRecorder.AddUrlCommand(this.GetBrowser().LocationURL);
                    macroRecorder.OnMacroUpdated();
                    this.lastRecordedUrl = this.GetBrowser().LocationURL;
                }
            }
            // Updated on every counted completion, recorded or not, so e.g. a redirect finishing
            // 1200 ms after a page load is skipped and starts a new 3000 ms window.
            this.lastNavigateTime = now;
        }

        /// <summary>
        /// Resizes the browser so its content area matches the size asked for by the player.
        /// </summary>
        private void OnHostAppResize(object sender, ResizeEventArgs e)
        {
            int pcx = 0;
            int pcy = 0;
            // Converting a zero client size gives the window frame overhead in pcx and pcy.
            this.GetBrowser().ClientToWindow(ref pcx, ref pcy);
            int borderSize = User32Dll.GetSystemMetrics(45);
            int num1 = 2 * borderSize;
            int borderSize1 = User32Dll.GetSystemMetrics(46);
            int num2 = 2 * borderSize1;
            int height = pcy - num2;
            IntPtr parent = User32Dll.GetParent(this.GetSidebar().Handle);
            RECT rect;
            User32Dll.GetWindowRect(parent, out rect);
            // Horizontal overhead is the frame width minus twice metric 45 plus the width of the
            // sidebar's parent, e.g. 20 - 4 + 300 = 316.
            int num3 = pcx - num1 + rect.Right - rect.Left;
            int width = this.GetBrowser().Width - num3;
            int num4 = this.GetBrowser().Height - height;
            Size size = new Size(width, num4);
            // Returns when the current content size already matches; e.g. Width 1316 with overhead
            // 316 gives 1000, and a request of 800 sets Width to 1116.
            if (!(e.Size != size))
                return;
            this.GetBrowser().Resizable = true;
            this.GetBrowser().Width = e.Size.Width + num3;
            this.GetBrowser().Height = e.Size.Height + height;
            object g = new Guid("{0998ce6b-fd86-4779-8add-bb66148e8ef7}").ToString("B");
            object visible = true;
            object missing = Missing.Value;
            // The bar is shown again after the resize with the GUID that HideSidebarOnLicenseError
            // uses to hide it.
            this.GetBrowser().ShowBrowserBar(ref g, ref visible, ref missing);
        }

        private void OnTabSwitch(object sender, TabSwitchEventArgs e)
        {
            // A tab number other than 0 needs tabbed browsing; tab 0 with tabbing off returns
            // without switching or throwing.
            if (e.TabNumber != 0)
                this.EnsureTabbedBrowsing();
            if (!this.tabWrapper.IsTabbedBrowsingEnabled)
                return;
            this.SwitchTab(e.TabNumber);
        }

        private void OnTabClose(object sender, EventArgs e)
        {
            this.EnsureTabbedBrowsing();
            this.CloseActiveTab();
        }

        private void OnTabCloseOthers(object sender, EventArgs e)
        {
            // Unlike OnTabClose, closing other tabs with tabbing off does nothing instead of
            // throwing.
            if (!this.tabWrapper.IsTabbedBrowsingEnabled)
                return;
            this.CloseOtherTabs();
        }

        private void OnStatusChanged(object sender, StatusChangedEventArgs e)
        {
            try
            {
                this.GetBrowser().StatusText = e.StatusText;
                // Paint messages are pumped so the status text is drawn during blocking playback;
                // COM errors while setting it are caught and ignored.
                WaitHelper.RunMessageLoop(PeekMessageOption.PM_QS_PAINT);
            }
            catch (COMException ex)
            {
            }
        }

        private void RestoreSidebar()
        {
            this.GetSidebar().AddSidebarControl();
        }
    }
}
