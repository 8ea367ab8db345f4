/*
 * Acts as the OLE client site for an SHDocVw WebBrowser, so the control can query ambient
 * properties from this object. InitializeClientSite registers the site through
 * IOleObject.SetClientSite and then calls UpdateAmbientProperties. That method tells the control
 * through IOleControl that ambient property -5512 changed, and the control reads that dispatch id
 * back, which lands on SetAmbientProperty. Most IOleClientSite methods simply return 0, the S_OK
 * success code.
 */
using System.Runtime.InteropServices;
using valdaNia.Engine.Helpers.ComInterop;

namespace valdaNia.Engine.Helpers
{
    [ComVisibleAttribute(true)]
    public class OleClientSiteHandler : IOleClientSite
    {
        private AmbientProperties _ambientProperties;
        public AmbientProperties AmbientProperties
        {
            get { return _ambientProperties; }
            set { _ambientProperties = value; }
        }

        public OleClientSiteHandler()
        {
            // Defaults built once per site; replacing AmbientProperties changes what
            // SetAmbientProperty returns on the next notification.
            var properties = new AmbientProperties(string.Empty);
            properties.CacheDisabled = false;
            properties.FramesDisabled = false;
            properties.ImagesEnabled = true;
            properties.JavaScriptDisabled = false;
            properties.OfflineEnabled = true;
            properties.ResynchronizeEnabled = false;
            properties.SilentEnabled = false;
            properties.UserAgent = string.Empty;

            AmbientProperties = properties;
        }

        [DispId(-5512)]
        public int SetAmbientProperty()
        {
            return AmbientProperties.AmbientValue;
        }

        public int SaveObject()
        {
            return 0;
        }

        public int GetMoniker(uint dwAssign, uint dwWhichMoniker, out System.Runtime.InteropServices.ComTypes.IMoniker ppmk)
        {
            ppmk = null;
            return unchecked((int)0x80004001); // E_NOTIMPL
        }       
     
        public int GetContainer(out IOleContainer ppContainer)
        {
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

        #region Additional Methods

        public void InitializeClientSite(SHDocVw.WebBrowserClass webBrowser)
        {
            // Set it as the Client Site
            var oleObject = webBrowser as IOleObject;
            // A browser object that is not an IOleObject is left untouched and gets no
            // notification either.
            if (oleObject == null)
                return;
            // The site must be set before the notification below, since the control reads the
            // ambient value back from its client site.
            oleObject.SetClientSite(this);

            UpdateAmbientProperties(webBrowser);
        }

        public void UpdateAmbientProperties(SHDocVw.WebBrowserClass webBrowser)
        {
            var oleControl = webBrowser as IOleControl;
            if (oleControl == null)
                return;

            int DISPID_AMBIENT_SILENT = -5512;
            oleControl.OnAmbientPropertyChange(DISPID_AMBIENT_SILENT);
        }
        #endregion
    }
}
