using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using mshtml;
using SHDocVw;
using valdaNia.Core.ComInterop;
using valdaNia.Core.ComInterop.Interfaces;
using valdaNia.Core.Helpers;
using valdaNia.Core.WinApi.Declarations;
using ComServiceProvider = valdaNia.Core.ComInterop.Interfaces.IServiceProvider;

namespace valdaNia.Sidebar.Content.Logic
{
    /// <summary>
    /// The explorer bar {0998ce6b-fd86-4779-8add-bb66148e8ef7}: the window the browser creates in
    /// its bar pane and sites with itself. It hosts the sidebar program's SidebarControl and, once
    /// sited, starts the CoreInitializer for the browser frame it sits in. The browser of a tab is
    /// handed to the core through the COM global interface table: RegisterBrowserInGlobalTable
    /// registers it there and keeps the cookie in the user data of this window (its Handle), where
    /// the core reads it.
    /// </summary>
    [ComVisible(true), Guid("0998ce6b-fd86-4779-8add-bb66148e8ef7"), ClassInterface(ClassInterfaceType.None)]
    public class SidebarWindow : UserControl, IObjectWithSite, IOleWindow
    {
        private const int GWLP_USERDATA = -21;

        private object site;

        private SidebarControl sidebarControl;

        private CoreInitializer coreInitializer;

        private IGlobalInterfaceTable globalInterfaceTable;

        private uint cookie;

        public SidebarWindow()
        {
            this.Size = new Size(200, 580);
            this.CreateSidebarControl();
            this.AddSidebarControl();
        }

        /// <summary>The core started for the frame this bar sits in; null until the bar is sited.</summary>
        public CoreInitializer CoreInitializer
        {
            get { return this.coreInitializer; }
        }

        /// <summary>
        /// The browser sites the bar when it shows it, and takes the site away (null) when it
        /// closes it. The site serves the browser of the tab (SID_SWebBrowserApp), whose HWND is
        /// the frame window.
        /// </summary>
        public void SetSite(object pUnkSite)
        {
            if (this.coreInitializer != null)
            {
                this.coreInitializer.Dispose();
                this.coreInitializer = null;
            }
            this.site = pUnkSite;
            if (this.site == null)
                return;
            object browser;
            Guid service = ExplorerGUIDs.IID_IWebBrowserApp;
            Guid riid = ExplorerGUIDs.IID_IWebBrowser2;
            Marshal.ThrowExceptionForHR(((ComServiceProvider)this.site).QueryService(ref service, ref riid, out browser));
            this.CreateControl();
            // The browser object is reached late-bound (IDispatch): its HWND is the frame window.
            int ieFrameHwnd = ((dynamic)browser).HWND;
            this.coreInitializer = new CoreInitializer(this, new IntPtr(ieFrameHwnd));
            // The browser of the bar's own tab is the core's first; the core reattaches through the
            // global interface table when the active tab changes.
            this.coreInitializer.SetBrowser(browser as WebBrowserClass ?? (WebBrowserClass)Marshal.CreateWrapperOfType(browser, typeof(WebBrowserClass)));
        }

        public void GetSite(ref Guid riid, out object ppvSite)
        {
            ppvSite = this.site;
        }

        public void GetWindow(out nint phwnd)
        {
            phwnd = this.Handle;
        }

        public void ContextSensitiveHelp(bool fEnterMode)
        {
        }

        /// <summary>
        /// Registers the browser of the tab whose content window (Internet Explorer_Server) is
        /// given in the global interface table, in place of the one registered before, and keeps
        /// the cookie in this window's user data.
        /// </summary>
        internal void RegisterBrowserInGlobalTable(IntPtr ieServerHwnd)
        {
            IHTMLDocument2 document = IEUtils.IEDOMFromhWnd(ieServerHwnd);
            if (document == null)
                throw new InvalidOperationException();
            object browser = document.parentWindow.GetWebBrowser();
            if (this.globalInterfaceTable == null)
                this.globalInterfaceTable = (IGlobalInterfaceTable)new StdGlobalInterfaceTable();
            if (this.cookie != 0U)
                this.globalInterfaceTable.RevokeInterfaceFromGlobal(this.cookie);
            Guid riid = ExplorerGUIDs.IID_IWebBrowser2;
            this.globalInterfaceTable.RegisterInterfaceInGlobal(browser, ref riid, out this.cookie);
            User32Dll.SetWindowLongPtr(this.Handle, GWLP_USERDATA, new IntPtr((int)this.cookie));
        }

        /// <summary>The hosted sidebar control: the connector's sink and the connector's window.</summary>
        internal SidebarControl GetSidebarControl()
        {
            return this.sidebarControl;
        }

        /// <summary>Takes the hosted sidebar control down.</summary>
        internal void Destroy()
        {
            if (this.sidebarControl == null)
                return;
            this.Controls.Remove(this.sidebarControl);
            this.sidebarControl.Dispose();
            this.sidebarControl = null;
        }

        /// <summary>Creates the hosted sidebar control anew (after a licence change, for one).</summary>
        internal void CreateSidebarControl()
        {
            this.sidebarControl = new SidebarControl
            {
                Dock = DockStyle.Fill,
                AutoValidate = AutoValidate.Disable,
                CurrentMacro = null,
                Name = "sidebar",
                TabIndex = 0
            };
        }

        /// <summary>Puts the hosted sidebar control back into the bar.</summary>
        internal void AddSidebarControl()
        {
            if (this.sidebarControl != null && !this.Controls.Contains(this.sidebarControl))
                this.Controls.Add(this.sidebarControl);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                this.SetSite(null);
            if (this.globalInterfaceTable != null)
            {
                if (this.cookie != 0U)
                    this.globalInterfaceTable.RevokeInterfaceFromGlobal(this.cookie);
                Marshal.ReleaseComObject(this.globalInterfaceTable);
                this.globalInterfaceTable = null;
            }
            base.Dispose(disposing);
        }
    }
}
