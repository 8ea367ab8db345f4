namespace valdaNia.Core.Helpers
{
  using valdaNia.Core.ComInterop;
  using valdaNia.Core.ComInterop.Interfaces;
  using valdaNia.Core.Entities.Enums;
  using valdaNia.Core.Logic;
  using valdaNia.Core.WinApi.Declarations;
  using Microsoft.Win32;
  using mshtml;
  using SHDocVw;
  using System;
  using System.Diagnostics;
  using System.IO;
  using System.Runtime.InteropServices;
  using System.Security.Principal;
  using System.Text;

  /// <summary>
  /// Provides various helper methods for working with Internet Explorer.
  /// </summary>
  public static class IEUtils
  {
    private static int ieMajorVersion;
    private static Version ieVersion;
    private static int? ieCachedDocumentMode;
    private static bool isIEInPrivate;

    /// <summary>
    /// Returns the path to the default Internet Explorer download directory.
    /// </summary>
    /// <returns>Default IE download directory.</returns>
    public static string GetDefaultDownloadDirectory()
    {
      IntPtr ptr;

      Shell32Dll.SHGetKnownFolderPath(
          KnownFolder.Downloads, 0, IntPtr.Zero, out ptr);
      var path = Marshal.PtrToStringUni(ptr);

      // The string is copied before the COM buffer is freed. The registry value overrides the
      // known folder, with the known folder as its default. The method returns null when the Main
      // key is missing.
      Marshal.FreeCoTaskMem(ptr);

      using (var ieMainKey = Registry.CurrentUser.OpenSubKey(Constants.IEMainSubKey))
        return ieMainKey?.GetValue("Default Download Directory", path) as string;
    }

    /// <summary>
    /// Enables IE managed add-ons which are not blocked by compatibility mode.
    /// </summary>
    /// <returns>Result of operation.</returns>
    public static bool EnableBHO()
    {
      var enabled = false;

      using (var ieSQMKey = Registry.CurrentUser.OpenSubKey(
          Constants.IEMainSubKey + @"\VersionManager",
          true))
        if (ieSQMKey != null)
        {
          // A missing or non-DWORD value counts as not set, and this line is outside the try below.
          var currentValue = ieSQMKey.GetValue("DisablePerUserCaching") as int? == 1024;
          if (!currentValue)
            try
            {
              ieSQMKey.SetValue("DisablePerUserCaching", 1024);
            }
            catch (Exception)
            {
            }

          // The result reflects the value read before any write, so the first call that sets 1024
          // still returns false.
          enabled = currentValue;
        }

      return enabled;
    }

    /// <summary>
    /// Gets the <see cref="IHTMLDocument2"/> of <see cref="IWebBrowser2"/> instance.
    /// This method must be called from the main thread because it accesses UI element properties.
    /// </summary>
    /// <param name="webBrowser">
    /// The <see cref="IWebBrowser2"/> instance to get document from.
    /// </param>
    /// <returns>
    /// The <see cref="IHTMLDocument2"/> document.
    /// </returns>
    public static IHTMLDocument2 GetDocument(this IWebBrowser2 webBrowser)
    {
      try
      {
        IHTMLDocument2 result = null;
        // In the sidebar host the property read is marshalled to the UI thread; any other host
        // reads it on the calling thread.
        if (MacroManager.HostAppType == HostAppType.valdaNiaSidebar
              && MacroManager.Instance.InvokeHelper.InvokeRequired)
          MacroManager.Instance.InvokeHelper.Invoke(() => result = (IHTMLDocument2)webBrowser.Document);
        else
          result = (IHTMLDocument2)webBrowser.Document;

        return result;
      }
      catch (Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// Gets the <see cref="IHTMLDocument2"/> for given <see cref="IHTMLWindow2"/>.
    /// This method must be called from the main thread because it accesses UI element properties.
    /// </summary>
    /// <param name="htmlWindow">The <see cref="IHTMLWindow2"/> instance.</param>
    /// <returns>
    /// The <see cref="IHTMLDocument2"/> instance or <c>null</c> if not found.
    /// </returns>
    public static IHTMLDocument2 GetDocument(this IHTMLWindow2 htmlWindow)
    {
      // The sidebar case calls this same method through the invoke helper, so the second pass runs
      // with InvokeRequired false and reaches the code below.
      if (MacroManager.HostAppType == HostAppType.valdaNiaSidebar
            && MacroManager.Instance.InvokeHelper.InvokeRequired)
      {
        IHTMLDocument2 document = null;
        MacroManager.Instance.InvokeHelper.Invoke(() => document = htmlWindow.GetDocument());
        return document;
      }

      if (htmlWindow == null)
        return null;
      try
      {
        return htmlWindow.document;
      }
      catch (COMException ex)
      {
        if (ex.ErrorCode != ExplorerConstants.E_ACCESSDENIED)
          return null;
      }
      catch (UnauthorizedAccessException)
      {
      }
      catch
      {
        return null;
      }

      // If we get access denied, this might mean that we are in a "virtual" frame
      // hosted by a document in another domain.
      try
      {
        var webBrowser = htmlWindow.GetWebBrowser();
        if (webBrowser != null)
          return (IHTMLDocument2)webBrowser.Document;
      }
      catch (Exception)
      {
      }

      return null;
    }

    /// <summary>
    /// Gets the <see cref="IHTMLDocument2"/> for given <see cref="IHTMLFrameBase2"/>.
    /// This method must be called from the main thread because it accesses UI element properties.
    /// </summary>
    /// <param name="frame">The <see cref="IHTMLFrameBase2"/> instance.</param>
    /// <returns>
    /// The <see cref="IHTMLDocument2"/> instance or <c>null</c> if not found.
    /// </returns>
    public static IHTMLDocument2 GetDocument(this IHTMLFrameBase2 frame)
    {
      if (MacroManager.HostAppType == HostAppType.valdaNiaSidebar
            && MacroManager.Instance.InvokeHelper.InvokeRequired)
      {
        IHTMLDocument2 document = null;
        MacroManager.Instance.InvokeHelper.Invoke(() => document = frame.GetDocument());
        return document;
      }

      IHTMLWindow2 contentWindow;
      try
      {
        contentWindow = frame.GetContentWindow();
      }
      catch (Exception)
      {
        return null;
      }

      return contentWindow != null ? contentWindow.GetDocument() : null;
    }

    /// <summary>
    /// Gets the content window of <see cref="IHTMLFrameBase2"/>.
    /// This method must be called from the main thread because it accesses UI element properties.
    /// </summary>
    /// <param name="frame">The <see cref="IHTMLFrameBase2"/> instance.</param>
    /// <returns>
    /// Content window of provided frame.
    /// </returns>
    public static IHTMLWindow2 GetContentWindow(this IHTMLFrameBase2 frame)
    {
      try
      {
        IHTMLWindow2 result = null;
        if (MacroManager.HostAppType == HostAppType.valdaNiaSidebar
              && MacroManager.Instance.InvokeHelper.InvokeRequired)
          MacroManager.Instance.InvokeHelper.Invoke(() => result = frame.contentWindow);
        else
          result = frame.contentWindow;

        return result;
      }
      catch (Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// Gets the <see cref="IWebBrowser2"/> interface from <see cref="IHTMLWindow2"/>.
    /// This method must be called from the main thread because it accesses
    /// COM and UI element properties.
    /// </summary>
    /// <param name="htmlWindow">The <see cref="IHTMLWindow2"/> instance.</param>
    /// <returns>
    /// The <see cref="IWebBrowser2"/> instance or <c>null</c> if not found.
    /// </returns>
    public static IWebBrowser2 GetWebBrowser(this IHTMLWindow2 htmlWindow)
    {
      if (htmlWindow == null)
        return null;

      if (MacroManager.HostAppType == HostAppType.valdaNiaSidebar
            && MacroManager.Instance.InvokeHelper.InvokeRequired)
      {
        IWebBrowser2 result = null;
        MacroManager.Instance.InvokeHelper.Invoke(
            () => result = htmlWindow.GetWebBrowser());
        return result;
      }

      // The cast performs a QueryInterface for IServiceProvider and throws InvalidCastException if
      // the window does not support it; this method does not catch it, so callers must be ready
      // for it.
      var sp = (valdaNia.Core.ComInterop.Interfaces.IServiceProvider)htmlWindow;
      object pVoid = null;
      var riid = ExplorerGUIDs.IID_IWebBrowserApp;
      var riid2 = ExplorerGUIDs.IID_IWebBrowser2;
      // IID_IWebBrowserApp is the service and IID_IWebBrowser2 the interface asked of it; pVoid
      // stays null if the service is not found, which makes the cast below return null.
      sp.QueryService(ref riid, ref riid2, out pVoid);
      return (IWebBrowser2)pVoid;
    }

    /// <summary>
    /// Returns display name for specified <see cref="IWebBrowser2"/>
    /// which can be used for representation.
    /// This method must be called from the main thread because
    /// it accesses UI element properties.
    /// </summary>
    /// <param name="webBrowser">The <see cref="IWebBrowser2"/> instance to get name from.</param>
    /// <returns>The display name of <see cref="IWebBrowser2"/>.</returns>
    public static string GetDocumentName(this IWebBrowser2 webBrowser)
    {
      // Cannot work in main thread only
      string documentName = Constants.DefaultDocumentName;
      // The whole lookup runs through the invoke helper whatever the host type, unlike the
      // GetDocument overloads, which invoke only in the sidebar host.
      MacroManager.Instance.InvokeHelper.Invoke(() =>
          {
            var document = webBrowser.GetDocument();
            if (document == null)
              return;

            try
            {
              documentName = Path.GetFileName(new Uri(webBrowser.LocationURL).LocalPath);
            }
            catch (COMException)
            {
            }

            if (string.IsNullOrEmpty(documentName)) // Try to extract name from title
              documentName = document.title.Trim();
            if (string.IsNullOrEmpty(documentName))
              documentName = Constants.DefaultDocumentName;

            // Passing null to ChangeExtension strips the extension, so "page.html" becomes "page".
            documentName = Path.ChangeExtension(
                StringUtils.GetValidFileName(documentName), null); // Pure name
          });

      return documentName;
    }

    /// <summary>
    /// Gets the handle to IE Server window.
    /// </summary>
    /// <param name="webBrowserHwnd">
    /// Handle to a window that contains controls (IEFrame).
    /// </param>
    /// <param name="isIE">
    /// Caller container instance wrapper.
    /// </param>
    /// <param name="requireVisible">
    /// Flag whether returned window requires to be visible.
    /// </param>
    /// <returns>
    /// The handle to IE Server window or <c>IntPtr.Zero</c> if not found.
    /// </returns>
    public static IntPtr GetIEServerHwnd(
        IntPtr webBrowserHwnd, bool isIE, bool requireVisible = true)
    {
      if (webBrowserHwnd == IntPtr.Zero)
        return IntPtr.Zero;

      // For IE the tab is found through the tab window chain; for any other host the descents
      // below start at the host's "Shell Embedding" child.
      var ieTabHwnd = isIE
          ? GetActiveTabHwnd(webBrowserHwnd, requireVisible)
          : User32Dll.FindWindowEx(webBrowserHwnd, IntPtr.Zero, "Shell Embedding", null);

      // Each step searches only direct children of the previous handle. If one level is missing,
      // FindWindowEx returns IntPtr.Zero and the later calls search from the desktop instead of
      // stopping, so the result is not guaranteed to be null when the hierarchy is broken.
      ieTabHwnd = User32Dll.FindWindowEx(ieTabHwnd, IntPtr.Zero, ExplorerConstants.ShellDocObjectView, null);
      ieTabHwnd = User32Dll.FindWindowEx(ieTabHwnd, IntPtr.Zero, ExplorerConstants.InternetExplorerServer, null);

      return ieTabHwnd;
    }

    /// <summary>
    /// Gets the handle of currently active tab in IE.
    /// </summary>
    /// <param name="webBrowserHwnd">Handle to IE window.</param>
    /// <param name="requireVisible">
    /// Minimum requirements for window (it should be visible).
    /// </param>
    /// <returns>
    /// The tab handle as <see cref="IntPtr"/> or <see cref="IntPtr.Zero"/> if not found.
    /// </returns>
    public static IntPtr GetActiveTabHwnd(IntPtr webBrowserHwnd, bool requireVisible = true)
    {
      var browserWindow = new WindowWrapper(webBrowserHwnd);
      var activeIEWin = IntPtr.Zero;

      // Polls for a visible tab window until it appears or GetActiveTabTimeout (1000) runs out; on
      // timeout the method returns IntPtr.Zero without trying the fallbacks below.
      if (!MacroManager.Instance.WaitHelper.WaitUntil(
          () =>
          {
            activeIEWin = browserWindow.GetChildWindowByClassNames(
                requireVisible, ExplorerConstants.IETabWindowClass);
            return activeIEWin != IntPtr.Zero;
          },
          Constants.GetActiveTabTimeout))
        return IntPtr.Zero;

      // After a successful wait activeIEWin is never IntPtr.Zero, so this fallback to the frame
      // handle does not change the result.
      if (IEVersionMajor <= 7 && activeIEWin == IntPtr.Zero)
        activeIEWin = webBrowserHwnd;

      var hwndActiveTab = activeIEWin;

      // From version 7 the tab window holds a Shell_TabWindowClass child, which is returned
      // instead of the tab window itself.
      if (IEVersionMajor >= 7)
        hwndActiveTab = User32Dll.FindWindowEx(
            hwndActiveTab, IntPtr.Zero, ExplorerConstants.ShellTabWindowClass, null);

      return hwndActiveTab;
    }

    /// <summary>
    /// Gets the IHTMLDocument2 from window handle.
    /// </summary>
    /// <param name="hWnd">Window handle.</param>
    /// <returns>The <see cref="IHTMLDocument2"/> instance or <c>null</c> if not found.</returns>
    public static IHTMLDocument2 IEDOMFromhWnd(IntPtr hWnd)
    {
      var msg = new StringBuilder(255);
      var msgResult = IntPtr.Zero;
      if (hWnd != IntPtr.Zero)
      {
        User32Dll.GetClassName(hWnd, msg, msg.Capacity);
        if (msg.ToString() == ExplorerConstants.InternetExplorerServer)
        {
          // The registered message asks the Internet Explorer_Server window for an LRESULT that
          // ObjectFromLresult turns into the document. The send uses a 1000 ms timeout, so a hung
          // window gives a zero result instead of blocking.
          var regResult = User32Dll.RegisterWindowMessage("WM_HTML_GETOBJECT");
          User32Dll.SendMessageTimeout(hWnd, regResult, IntPtr.Zero, IntPtr.Zero, 2, 1000, ref msgResult);
          if (msgResult != IntPtr.Zero)
          {
            IHTMLDocument2 document;
            var guid = ExplorerGUIDs.IID_IHTMLDocument2;
            document = null;
            // The LRESULT is narrowed to 32 bits before it is passed as uint. A non-zero HRESULT
            // leaves document unused and the method returns null.
            if (OleAccDll.ObjectFromLresult((uint)(int)msgResult, ref guid, IntPtr.Zero, ref document) == 0)
              return document;
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Gets the frame wrapper by <see cref="Process"/> identifier.
    /// </summary>
    /// <param name="ieProcessId">The IE process identifier.</param>
    /// <returns>
    /// The <see cref="IntPtr"/> which represents handle to IE frame or <c>null</c> if not found.
    /// </returns>
    public static IntPtr GetIEFrameHwndByProcessId(uint ieProcessId)
    {
      // Search for main frame window which belongs to the process
      // 7 / 8 / 8.1 / 10: IEFrame, Internet Explorer_Server, TabWindowClass, Shell_TabWindowClass
      // Earlier: IEFrame, Internet Explorer_Server
      IntPtr ieFrameHwnd = IntPtr.Zero;
      // Each pass hands the last match back as the child-after argument, so FindWindowEx resumes
      // after it and every top-level IEFrame window is visited once; the loop ends when it returns
      // IntPtr.Zero.
      while ((ieFrameHwnd = (IntPtr)User32Dll.FindWindowEx(IntPtr.Zero, ieFrameHwnd, ExplorerConstants.IEFrameClass, null)) != IntPtr.Zero)
      {
        uint processId = 0;
        User32Dll.GetWindowThreadProcessId(ieFrameHwnd, out processId);
        if (processId == ieProcessId)
          return ieFrameHwnd;
      }

      // Not found
      return IntPtr.Zero;
    }

    /// <summary>
    /// Gets Web browser instance by specified HWND.
    /// </summary>
    /// <param name="ieFrameHwnd">Internet explorer window handle.</param>
    /// <param name="requireVisible">Caller container instance wrapper.</param>
    /// <returns>
    /// The <see cref="WebBrowserClass"/> instance which
    /// represents current internet explorer window or <c>null</c>.
    /// </returns>
    public static WebBrowserClass GetWebBrowserFromHwnd(
        IntPtr ieFrameHwnd, bool requireVisible)
    {
      if (ieFrameHwnd == IntPtr.Zero)
        return null;

      try
      {
        var ieDocument = IEDOMFromhWnd(GetIEServerHwnd(ieFrameHwnd, true, requireVisible));
        if (ieDocument == null)
          return null;

        // Wraps the raw COM browser as a WebBrowserClass runtime wrapper; any failure, including a
        // missing parentWindow, ends in the null return below.
        return (WebBrowserClass)Marshal.CreateWrapperOfType(
            ieDocument.parentWindow.GetWebBrowser(), typeof(WebBrowserClass));
      }
      catch (InvalidOperationException)
      {
      }
      catch (InvalidCastException)
      {
      }
      catch (Exception)
      {
      }

      return null;
    }

    /// <summary>
    /// Gets the notification bar handle of the specified IE frame window.
    /// </summary>
    /// <param name="ieFrameHwnd">IE frame window.</param>
    /// <returns>
    /// The handle to current Internet Explorer notification bar.
    /// </returns>
    public static IntPtr GetNotificationBarHwnd(IntPtr ieFrameHwnd)
    {
      var ieCurrentHwnd = ieFrameHwnd;

      // 32-bit:
      // 7.0 and 8.0: frame/window hierarchy: ieFrame > Notification Bar > ShellTabWindowClass > TabWindowClass
      //                                      > Browser Tab Attach Bridge > Internet Explorer_Server
      // 9.0, 10 and 11: ieFrame > Frame Notification Bar > Internet Explorer_Server

      ieCurrentHwnd = User32Dll.FindWindowEx(ieCurrentHwnd, IntPtr.Zero, ExplorerConstants.NotificationBar, null);

      return ieCurrentHwnd;
    }

    /// <summary>
    /// Gets Internet Explorer emulation mode (Native / Current Mode or via specified overrided version).
    /// </summary>
    /// <returns>Current Internet Explorer emulation mode.</returns>
    public static BrowserEmulationMode GetEmulationMode()
    {
      dynamic value = null;

      var procPath = Process.GetCurrentProcess().MainModule.FileName;
      var procName = Path.GetFileName(procPath);

      // HKCU is read only when the policy does not disable per-user overrides; otherwise, or when
      // HKCU has no value, the machine-wide value in HKLM is used.
      using (var hkcu = Registry.CurrentUser.OpenSubKey(Constants.IEFeatureControl))
      using (var subKey = hkcu?.OpenSubKey(Constants.IEFeatureEmulation))
      {
        if (subKey != null && !CheckBrowserEmulationDisabled())
          value = subKey.GetValue(procName);
      }

      if (value == null)
      {
        using (var hklm = Registry.LocalMachine.OpenSubKey(Constants.IEFeatureControl))
        using (var subKey = hklm?.OpenSubKey(Constants.IEFeatureEmulation))
        {
          if (subKey != null)
            value = subKey.GetValue(procName);
        }
      }

      // Set default value of none is specified
      int mode = (int)BrowserEmulationMode.Default;
      // A value that does not parse as an int makes TryParse set mode to 0, not to Default, so the
      // returned mode is 0 in that case.
      if (value != null)
        int.TryParse(value.ToString(), out mode);

      return (BrowserEmulationMode)mode;
    }

    /// <summary>
    /// Sets Internet Explorer emulation mode (Native / Current Mode or via specified overrided version).
    /// Operation will be applied for current IE application and next.
    /// </summary>
    /// <param name="mode">Selected internet explorer mode.</param>
    /// <returns>Result of operation.</returns>
    public static bool SetEmulationMode(BrowserEmulationMode mode)
    {
      try
      {
        var procPath = Process.GetCurrentProcess().MainModule.FileName;
        var procName = Path.GetFileName(procPath);

        // With the policy set, a per-user value would be ignored by the reader above, so nothing
        // is written and false is returned.
        if (CheckBrowserEmulationDisabled())
          return false;

        var _mode = (int)mode;

        using (var hkcu = Registry.CurrentUser.CreateSubKey(Constants.IEFeatureControl))
        using (var subKey = hkcu.CreateSubKey(Constants.IEFeatureEmulation))
        {
          if (subKey != null)
          {
            // The key is the executable file name only, such as "app.exe", not the full path, so
            // the setting holds for every copy with that name.
            subKey.SetValue(procName, _mode, RegistryValueKind.DWord);
            return true;
          }
        }
      }
      catch
      {
      }

      return false;
    }

    /// <summary>
    /// Gets Internet Explorer version as <see cref="string"/>.
    /// </summary>
    /// <returns>A string which contains current IE version.</returns>
    public static string GetIEVersion()
    {
      string version;

      using (var ieKey = Registry.LocalMachine.OpenSubKey(Constants.IESubKey))
      {
        if (ieKey == null)
          throw new InvalidOperationException(Constants.MsgCannotGetIEVersion);

        // svcVersion is preferred over Version when both are present. If neither exists the
        // ToString call throws NullReferenceException.
        version = (ieKey.GetValue("svcVersion") ?? ieKey.GetValue("Version")).ToString();
      }

      return version;
    }

    /// <summary>
    /// Gets Internet Explorer version major number.
    /// </summary>
    public static int IEVersionMajor
    {
      get
      {
        // Zero means not yet read, so a version that fails to parse leaves 0 and the registry is
        // read again on every access. A version string without '.' makes Substring throw.
        if (ieMajorVersion == 0)
        {
          var version = GetIEVersion();
          int.TryParse(version.Substring(0, version.IndexOf('.')), out ieMajorVersion);
        }

        return ieMajorVersion;
      }
    }

    /// <summary>
    /// Gets Internet Explorer version.
    /// </summary>
    public static Version IEVersion
    {
      get
      {
        if (ieVersion == null)
        {
          try
          {
            // A failure to read or parse leaves ieVersion null, so later calls retry and may
            // return null.
            ieVersion = new Version(GetIEVersion());
          }
          catch
          {
          }
        }

        return ieVersion;
      }
    }

    /// <summary>
    /// Gets Internet Explorer document mode.
    /// </summary>
    /// <param name="document">A document to get emulation mode.</param>
    /// <returns>An integer value which represents current document emulation mode.</returns>
    public static int GetIEDocumentMode(IHTMLDocument2 document)
    {
      // Falls back to the last document mode read, or to the major version when none has been read
      // yet. The invoke failing keeps that value.
      int dm = ieCachedDocumentMode ?? IEVersionMajor;
      if (document == null)
        return dm;

      try
      {
        MacroManager.Instance.InvokeHelper.Invoke(() =>
          {
            dm = GetDocumentMode(document);
            ieCachedDocumentMode = dm;
          });
      }
      catch (Exception)
      {
      }

      return dm;
    }

    /// <summary>
    /// Gets value indicating whether the operation system is 64-bit and
    /// Internet Explorer frame is 64-bit (version 10 or later).
    /// </summary>
    /// <returns>
    /// <c>true</c> if the IE frame is 64-bit;
    /// otherwise, <c>false</c>.
    /// </returns>
    public static bool Is64BitIEFrame()
    {
      // Treated as 64-bit only on a 64-bit OS with version 10 or later.
      return Environment.Is64BitOperatingSystem && !(IEVersionMajor < 10);
    }

    /// <summary>
    /// Gets Internet Explorer default instance installation path.
    /// </summary>
    /// <returns>IE default installation path.</returns>
    public static string GetIEDefaultPath()
    {
      using (var iePathKey = Registry.LocalMachine.OpenSubKey(Constants.AppPathSubKey))
      {
        if (iePathKey != null)
        {
          var pathObj = iePathKey.GetValue(null);
          return pathObj?.ToString();
        }

        return null;
      }
    }

    /// <summary>
    /// Gets Internet Explorer 64-bit instance installation path.
    /// </summary>
    /// <returns>IE 64-bit installation path.</returns>
    public static string GetIE64Path()
    {
      if (!Environment.Is64BitOperatingSystem)
        return string.Empty;

      // With a 64-bit frame the registered App Paths entry is taken as the 64-bit executable.
      if (Is64BitIEFrame())
        return GetIEDefaultPath();

      // x64 on x64
      return Path.Combine(
          Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"Internet Explorer\iexplore.exe");
    }

    /// <summary>
    /// Gets Internet Explorer 32-bit instance installation path.
    /// </summary>
    /// <returns>IE 32-bit installation path.</returns>
    public static string GetIE32Path()
    {
      // On a 32-bit OS, or with a 32-bit frame, the registered default path is used as the 32-bit
      // executable.
      if (!Environment.Is64BitOperatingSystem || !Is64BitIEFrame())
        return GetIEDefaultPath();

      // x86 on x64
      return Path.Combine(
          Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), @"Internet Explorer\iexplore.exe");
    }

    /// <summary>
    /// Checks whether enhanced protected mode is enabled.
    /// </summary>
    /// <returns>
    /// Flag whether current IE window is in
    /// enhanced protected mode or <c>false</c>.
    /// </returns>
    public static bool IsEnhancedProtectedMode()
    {
      if (IEVersionMajor < 10)
        return false;

      using (var navKey = Registry.CurrentUser.OpenSubKey(Constants.IEMainSubKey))
      {
        if (navKey == null)
          throw new InvalidOperationException(Constants.MsgCannotGetIEEPM);

        // The value is compared as text and without regard to case, and a missing value counts as
        // "OFF".
        bool epmEnabled = StringUtils.EqualsNoCase(
            navKey.GetValue("FEATURE_ENABLE_ENHANCED_PROTECTED_MODE", "OFF").ToString(), "ON");

        return epmEnabled;
      }
    }

    /// <summary>
    /// Checks whether Internet Explorer is running in 64-bit tab mode.
    /// </summary>
    /// <returns>
    /// <c>true</c> if the tabs process is 64-bit; otherwise, <c>false</c>.
    /// </returns>
    public static bool Is64BitTabs()
    {
      if (!Is64BitIEFrame())
        return false;

      using (var tabProcess = Registry.CurrentUser.OpenSubKey(Constants.IEMainSubKey))
      {
        if (tabProcess == null)
          throw new InvalidOperationException(Constants.MsgCannotGetIEEPM);

        var value = tabProcess.GetValue("TabProcGrowth", 0);
        // The cast throws if TabProcGrowth is stored as a non-DWORD type; only the value 1 counts
        // as 64-bit tabs.
        return value != null && (int)value == 1;
      }
    }

    /// <summary>
    /// Checks whether Internet Explorer is running inside AppContainer
    /// (Enhanced Protected Mode enabled).
    /// </summary>
    /// <returns>
    /// <c>true</c> if we are in AppContainer; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsIEInAppContainer()
    {
      // Right now there is no API to verify the process
      // is running in AppContainer, however, we can check for
      // EPM and current OS.

      return VersionHelper.IsWindows8OrLater() && IsEnhancedProtectedMode();
    }

    /// <summary>
    /// Gets full path for the data of low integrity process.
    /// </summary>
    /// <returns>Full path or empty string.</returns>
    public static string GetLowIntegrityDataPath()
    {
      if (VersionHelper.IsWindowsVistaOrLater())
      {
        // Check for low integrity process
        var appContainer = IsIEInAppContainer();

        IntPtr ptr;
        uint result;

        // AppContainer data lives under LocalAppData plus the package folder; otherwise the
        // LocalLow folder is used.
        if (appContainer)
          result = Shell32Dll.SHGetKnownFolderPath(
              KnownFolder.LocalAppData, 0, IntPtr.Zero, out ptr);
        else
          result = Shell32Dll.SHGetKnownFolderPath(
              KnownFolder.LocalAppDataLow, 0, IntPtr.Zero, out ptr);

        // The returned buffer is freed whatever the result, and the path is returned only when the
        // call reported success (0).
        var path = Marshal.PtrToStringUni(ptr);
        Marshal.FreeCoTaskMem(ptr);

        if (result == 0)
        {
          if (appContainer)
          {
            path = Path.Combine(path, Constants.IEAppContainer);
          }

          return path;
        }
      }

      return string.Empty;
    }

    /// <summary>
    /// Gets or sets value indicating whether browser is in private mode.
    /// </summary>
    public static bool IsIEInPrivate
    {
      get
      {
        return isIEInPrivate;
      }

      set
      {
        isIEInPrivate = value;
      }
    }

    private static int GetDocumentMode(IHTMLDocument2 document)
    {
      var document6 = document as IHTMLDocument6;
      if (document6 == null || document6.documentMode == null)
        return IEVersionMajor;

      // documentMode comes back as a boxed float, such as 11.0, so it is unboxed to float before
      // truncating to int.
      return (int)(float)document6.documentMode;
    }

    private static bool CheckBrowserEmulationDisabled()
    {
      object value = null;

      using (var explorerKey = Registry.LocalMachine.OpenSubKey(Constants.IEPolicies))
      {
        if (explorerKey == null)
          return false;

        // Any value that parses to a non-zero integer means per-user emulation overrides are
        // disabled; a value that does not parse counts as not disabled.
        value = explorerKey.GetValue("FeatureControlDisableOverridesByUser");
      }

      if (value == null)
        return false;

      int enabled = 0;
      int.TryParse(value.ToString(), out enabled);

      return enabled != 0;
    }

    /// <summary>
    /// IE Constants.
    /// </summary>
    public class Constants
    {
      /// <summary>
      /// IE version key.
      /// </summary>
      public const string IESubKey = @"Software\Microsoft\Internet Explorer";

      /// <summary>
      /// IE main key.
      /// </summary>
      public const string IEMainSubKey = IESubKey + @"\Main";

      /// <summary>
      /// IE emulation key.
      /// </summary>
      public const string IEFeatureControl = IEMainSubKey + @"\FeatureControl";

      /// <summary>
      /// IE emulation subkey.
      /// </summary>
      public const string IEFeatureEmulation = "FEATURE_BROWSER_EMULATION";

      /// <summary>
      /// IE policies key.
      /// </summary>
      public const string IEPolicies = @"SOFTWARE\Policies\Microsoft\Windows\CurrentVersion\Internet Settings";

      /// <summary>
      /// The MSDN article subkey.
      /// </summary>
      public const string AppPathSubKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\IEXPLORE.EXE";

      /// <summary>
      /// The MSDN article subkey.
      /// </summary>
      public const string ExtPathSubKey =
          @"Software\Microsoft\Windows\CurrentVersion\Ext\Settings\{34D5A80A-992D-4F07-9509-66E9E133BAAF}";

      /// <summary>
      /// Message.
      /// </summary>
      public const string MsgCannotGetIETabHandle = "Cannot retrieve IE tab window handle";

      /// <summary>
      /// Message.
      /// </summary>
      public const string MsgCannotGetIEVersion = "Failed to retrieve Internet Explorer version";

      /// <summary>
      /// Message.
      /// </summary>
      public const string MsgCannotGetIEEPM = "Failed to retrieve Internet Explorer EPM state";

      /// <summary>
      /// Message.
      /// </summary>
      public const string MsgCannotGetIEPath = "Failed to retrieve Internet Explorer path";

      /// <summary>
      /// Low integrity folder in 64-bit OS.
      /// Inside: Internet Explorer\iexplore.exe.
      /// </summary>
      public const string IEAppContainer = @"Packages\windows_ie_ac_001\AC";

      /// <summary>
      /// The default document name.
      /// </summary>
      public const string DefaultDocumentName = "unknown";

      /// <summary>
      /// A timeout how long to wait for the active tab window.
      /// </summary>
      public const int GetActiveTabTimeout = 1000;
    }
  }
}
