using System.Text.RegularExpressions;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;
using valdaNia.Core.Helpers;

namespace valdaNia.Core.Logic.MacroCommands
{
    /// <summary>
    /// Implements command 'PROXY'
    /// </summary>
    public class ProxyCommand : Command
    {
        private string _proxy;
        private string _proxyBypass;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ProxyCommand()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProxyCommand"/> class.
        /// </summary>
        /// <param name="arguments">The unparsed command arguments.</param>
        public ProxyCommand(string arguments)
            : base(arguments)
        {

        }

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        public override string Name
        {
            get { return Constants.CommandName; }
        }

        /// <summary>
        /// Gets the regular expression that defines the syntax of the command.
        /// </summary>
        protected override Regex Regex
        {
            get
            {
                // ADDRESS is required and BYPASS is optional, each one run of non-space
                // characters.
                return new Regex(@"^(PROXY)\s+ADDRESS=(?<ADDRESS>\S+)(\s+BYPASS=(?<BYPASS>\S+))?$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            }
        }

        /// <summary>
        /// Gets the proxy server.
        /// </summary>
        public string Proxy
        {
            get
            {
                // Cached only when non-empty. Validation runs on first access and can throw.
                if (string.IsNullOrEmpty(_proxy))
                {
                    string proxy = Parameters["ADDRESS"].Value;
                    _proxy = PrepareProxy(proxy);
                }
                return _proxy;
            }
        }

        /// <summary>
        /// Gets the proxy server bypass rules.
        /// </summary>
        public string ProxyBypass
        {
            get
            {
                if (string.IsNullOrEmpty(_proxyBypass))
                {
                    // Restored before expansion, the same order used for ADDRESS.
                    _proxyBypass = Parameters["BYPASS"].Value;
                    _proxyBypass = StringUtils.RestoreReservedCharacters(_proxyBypass, false);
                    _proxyBypass = MacroManager.Instance.Player.Variables.ExpandVariables(_proxyBypass);
                }
                return _proxyBypass;
            }
        }

        private string PrepareProxy(string proxy)
        {
            string url = StringUtils.RestoreReservedCharacters(proxy, false);
            url = MacroManager.Instance.Player.Variables.ExpandVariables(url);
            var regEx = new Regex(@"^((?<IE9Scheme>([\w.]+=)?(?<IE9Protocol>(http[s]?|ftp|socks)):\/\/)|(?<IE12Scheme>((?<IE12Protocol>http[s]?|ftp|socks)=)?))(?<ResourceString>.*)?$");
            var match = regEx.Match(url);
            if (!match.Success)
            {
                throw new BadParameterException(string.Format(Constants.MsgInvalidUrl, url));
            }
            // The matched groups are not used, and the expanded text is returned unchanged.
            return url;
        }

        /// <summary>
        /// Invokes the command.
        /// </summary>
        protected override void DoPlay()
        {
            // Read first, so an invalid address throws BadParameterException before any proxy
            // setting is touched.
            string proxy = Proxy;

            // A false result is reported as playback error -2000 with no further detail.
            bool success = ProxySettings.SetProxy(MacroManager.Instance.WebBrowser, proxy, ProxyBypass);
            if (!success)
            {
                throw new MacroPlaybackException(this, Constants.MsgUnableToSetProxy, -2000);
            }
        }

        /// <summary>
        /// Defines constants for the <see cref="ProxyCommand"/> class.
        /// </summary>
        public static class Constants
        {
            /// <summary>
            /// The command's name.
            /// </summary>
            public const string CommandName = "PROXY";

            /// <summary>
            /// The message indicating that setting proxy server settings failed.
            /// </summary>
            public const string MsgUnableToSetProxy = "Unable to set proxy server settings.";

            /// <summary>
            /// The message indicating that the specified URL has an invalid syntax.
            /// </summary>
            public static string MsgInvalidUrl = @"Invalid target URL specified: {0}";
        }
    }
}
