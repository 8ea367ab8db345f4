namespace valdaNia.Core.Helpers
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Windows.Forms;

    using valdaNia.Core.Helpers.ComInterop;

    using SHDocVw;

    /// <summary>
    /// IOleClientSite interop support.
    /// </summary>
    [ComVisible(true)]
    public class OleClientSiteHandler : IOleClientSite
    {
        /// <summary>
        /// Created by the constructor with every feature flag set explicitly and an empty user
        /// agent.
        /// </summary>
        AmbientProperties ambientProperties;

        public OleClientSiteHandler()
        {
            this.AmbientProperties = new AmbientProperties(String.Empty)
            {
                ImagesEnabled = true,
                JavaScriptDisabled = false,
                FramesDisabled = false,
                ResynchronizeEnabled = false,
                CacheDisabled = false,
                SilentEnabled = false,
                OfflineEnabled = false,
                UserAgent = String.Empty
            };
        }

        #region Properties
        
        /// <summary>
        /// Gets or sets ambient properties.
        /// </summary>
        public AmbientProperties AmbientProperties
        {
            get { return this.ambientProperties; }
            set { this.ambientProperties = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Processes notification from the control's container that one of the control's ambient properties has changed. 
        /// </summary>
        /// <returns>A success code.</returns>
        [DispId(-5512)]
        public int SetAmbientProperty()
        {
            // Handles ambient-property queries for dispatch id -5512, which is the id raised by
            // UpdateAmbientProperties. The result comes from the current AmbientProperties object.
            return this.AmbientProperties.AmbientValue;
        }

        public int SaveObject()
        {
            return 0;
        }

        /// <summary>
        /// No moniker is provided: the out value is null and an error HRESULT is returned.
        /// </summary>
        public int GetMoniker(uint dwAssign, uint dwWhichMoniker, out IMoniker ppmk)
        {
            ppmk = null;
            return -2147467263;
        }

        public int GetContainer(out IOleContainer ppContainer)
        {
            // Yields null unless this instance also implements IOleContainer.
            ppContainer = this as IOleContainer;
            return 0;
        }

        public int ShowObject()
        {
            return 0;
        }

        public int OnShowWindow(bool fShow)
        {
            return 0;
        }

        public int RequestNewObjectLayout()
        {
            return 0;
        }

        /// <summary>
        /// Uninitializes client site.
        /// </summary>
        /// <param name="webBrowser">Web browser control or standalone ie app.</param>
        public void UninitializeClientSite(WebBrowserClass webBrowser)
        {
            IOleObject target = webBrowser as IOleObject;
            if (target == null)
                return;
            // Detaches the site first, then notifies the control so it re-reads its ambient values
            // without this handler.
            target.SetClientSite(null);
            this.UpdateAmbientProperties(webBrowser);
        }

        /// <summary>
        /// Initialize client site
        /// </summary>
        /// <param name="webBrowser">Web browser control or standalone ie app.</param>
        public void InitializeClientSite(WebBrowserClass webBrowser)
        {
            IOleObject target = webBrowser as IOleObject;
            if (target == null)
                return;
            // The site must be attached before the change notification, so that the control
            // queries this handler.
            target.SetClientSite(this);
            this.UpdateAmbientProperties(webBrowser);
        }

        /// <summary>
        /// Updates host ambient properties.
        /// </summary>
        /// <param name="webBrowser"></param>
        public void UpdateAmbientProperties(WebBrowserClass webBrowser)
        {
            // Non-control applications are skipped quietly.
            var target = webBrowser.Application as IOleControl;
            if (target == null)
                return;
            target.OnAmbientPropertyChange(-5512);
        }

        #endregion
    }
}
