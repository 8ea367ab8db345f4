/*
 * Captures a snapshot of the macro player's error state, macro text, product and browser versions,
 * license mode and current page address when constructed, then sends it in one web service call.
 * The constructor fills the properties, falling back to empty strings where the player or browser
 * cannot be read. Callers may overwrite Macro and Contact before calling SubmitSurveyData, which
 * copies every property into a SurveyDataRow and posts it.
 */
using valdaNia.Core.Helpers;
using valdaNia.Core.Logic;
using valdaNia.WinUI.Common.WebServices.RecordingSurvey;
using System;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Windows.Forms;
using valdaNia.WinUI.Common.Properties;


namespace valdaNia.WinUI.Common
{
    /// <summary>
    /// This class is used to retrieve info about current
    /// player state and send it to the WCF server
    /// </summary>
    public class SurveyHelper
    {
        private string _macro;
        /// <summary>
        /// Macro and Contact have public setters, so callers can replace the captured macro text or
        /// add contact details before SubmitSurveyData reads them.
        /// </summary>
        public string Macro
        {
            get { return _macro; }
            set { _macro = value; }
        }

        private string _contact;
        public string Contact
        {
            get { return _contact; }
            set { _contact = value; }
        }

        private string _errorMsg;
        /// <summary>
        /// The remaining properties are set only by the constructor and are read-only outside the
        /// class.
        /// </summary>
        public string ErrorMessage
        {
            get { return _errorMsg; }
            private set
            {
                _errorMsg = value;
            }
        }

        private int _errorCode;
        public int ErrorCode
        {
            get { return _errorCode; }
            private set
            {
                _errorCode = value;
            }
        }

        private string _url;
        public string Url
        {
            get { return _url; }
            private set
            {
                _url = value;
            }
        }

        private string _browser;
        public string Browser
        {
            get { return _browser; }
            private set
            {
                _browser = value;
            }
        }

        private string _valdaniaVersion;
        public string Version
        {
            get { return _valdaniaVersion; }
            private set
            {
                _valdaniaVersion = value;
            }
        }

        private string _ieVersion;
        public string IEVersion
        {
            get { return _ieVersion; }
            private set
            {
                _ieVersion = value;
            }
        }

        private int _licenseType;
        public int LicenseType
        {
            get { return _licenseType; }
            private set
            {
                _licenseType = value;
            }
        }

        public SurveyHelper()
        {
            // If any step here throws, for example when CurrentMacro is null, the values assigned
            // before the failure are kept and ErrorCode stays 0 if it was never reached.
            try
            {
                MacroPlayer player = MacroManager.Instance.Player;
                ErrorMessage = player.ErrorText;
                ErrorCode = player.ErrorCode;
                Macro = player.CurrentMacro.ToString();
            }
            catch (Exception)
            {
                // Null-coalescing keeps a value read before the exception and otherwise stores an
                // empty string, so these fields are not left null.
                ErrorMessage = ErrorMessage ?? string.Empty;
                Macro = Macro ?? string.Empty;
            }
            // These reads are outside any try block, so an exception from them propagates out of
            // the constructor.
            Version = AssemblyHelper.AssemblyVersion;
            IEVersion = IEUtils.GetIEVersion();
            LicenseType = (int) MacroManager.Instance.Licensor.LicenseMode;
            // Contact starts empty; only a caller setting the property supplies contact details.
            Contact = string.Empty;
            // When the browser cannot be read, the URL and host type fall back to empty strings in
            // the same way as above.
            try
            {
                Url = MacroManager.Instance.WebBrowser.LocationURL;
                Browser = MacroManager.HostAppType.ToString();
            }
            catch (Exception)
            {
                Url = Url ?? string.Empty;
                Browser = Browser ?? string.Empty;
            }
        }

        public void SubmitSurveyData()
        {
            
            // Transport security mode makes the binding use HTTPS, matching the endpoint scheme.
            BasicHttpBinding binding = new BasicHttpBinding( BasicHttpSecurityMode.Transport );
            EndpointAddress endpointAddress = new EndpointAddress( @"https://survey.valdania.net/replayerrors/webservice/replayerrorlogapp.asmx" );
            // A new factory and channel are built for each submission and released in the finally
            // block below.
            ChannelFactory<IRecSurveySvc> fc = new ChannelFactory<IRecSurveySvc>( binding, endpointAddress );
            IRecSurveySvc service = fc.CreateChannel();
            SurveyDataRow newSDRow = new SurveyDataRow();

            newSDRow.strMacroText = Macro;
            newSDRow.strUrl = Url;
            newSDRow.strReplayErr = ErrorMessage;
            newSDRow.strBrowserType = Browser;
            newSDRow.strValdaNiaVersion = Version;
            newSDRow.strBrowserVersion = IEVersion;
            newSDRow.nLicenceType = LicenseType;
            newSDRow.nErrorCode = ErrorCode;
            newSDRow.strContactInfo = Contact;
            
            // Exceptions from the call are caught and discarded, so a failed submission does not
            // reach the caller, and the channel cleanup still runs.
            try
            {
                service.AddSurveyDataRow( newSDRow );
            }
            catch
            {
            }
            finally
            {
                IClientChannel channel = (IClientChannel)service;
                // A faulted WCF channel throws if closed, so it is aborted instead; otherwise
                // Close ends it gracefully.
                if ( channel.State == CommunicationState.Faulted )
                {
                    channel.Abort();
                }
                else
                {
                    channel.Close();
                }
                // The factory is handled the same way after the channel, since it created the
                // channel.
                if ( fc.State == CommunicationState.Faulted )
                {
                    fc.Abort();
                }
                else
                {
                    fc.Close();
                }
            }
        }
    }
}
