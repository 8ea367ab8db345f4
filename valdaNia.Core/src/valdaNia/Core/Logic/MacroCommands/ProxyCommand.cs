/*
 * Parses a proxy command's proxy string and bypass list and, on play, applies them to the browser
 * through ProxySettings.SetProxy. If that call fails, a MacroPlaybackException with code -2000 is
 * thrown. Both values have reserved characters restored and variables expanded. Only the proxy
 * string is checked for format.
 */
using System.Text.RegularExpressions;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Loc;
using valdaNia.Core.Helpers;

namespace valdaNia.Core.Logic.MacroCommands
{
	public class ProxyCommand : Command
	{
		#region class Messages

		private static class Messages
		{
			/// <summary>
			/// This is a static field, so the localized message is looked up once, when Messages is
			/// first used.
			/// </summary>
			public static string WrongProxyString = Localization.GetString(41804);
		}

		#endregion

		#region Properties

		public override string Name
		{
			get { return Localization.GetString(41802); }
		}

		protected override Regex Regex
		{
			get { return new Regex(Localization.GetString(41801), RegexOptions.CultureInvariant | RegexOptions.IgnoreCase); }
		}

		public string Proxy
		{
			get
			{
				if (string.IsNullOrEmpty(_proxy))
				{
					string proxy = Matches[Localization.GetString(40802)].Value;
					_proxy = BuildWinInetProxyString(proxy);
				}
				return _proxy;
			}
		}
		private string _proxy;

		public string ProxyBypass
		{
			get
			{
				if (string.IsNullOrEmpty(_proxyBypass))
				{
					// The bypass list is not checked. An empty list is passed to SetProxy as it
					// is.
					_proxyBypass = Matches[Localization.GetString(41803)].Value;
					_proxyBypass = StringUtils.RestoreReservedCharacters(_proxyBypass);
					_proxyBypass = MacroManager.Instance.Player.Variables.ExpandVariables(_proxyBypass);
				}
				return _proxyBypass;
			}
		}
		private string _proxyBypass;

		#endregion Properties

		#region Methods

		private string BuildWinInetProxyString(string proxyParts)
		{
			string condition = StringUtils.RestoreReservedCharacters(proxyParts);
			condition = MacroManager.Instance.Player.Variables.ExpandVariables(condition);

			var regex = new Regex(@"(?:http=.+;|https=.+;|ftp=.+;|socks=.+)|.+:.+");
			if (!regex.Match(condition).Success)
				throw new BadParameterException(string.Format(Messages.WrongProxyString, condition));

			return condition;
		}

		protected override void DoPlay()
		{
			var wb = MacroManager.Instance.WebBrowser;

			string proxy = Proxy;
			if (!ProxySettings.SetProxy(
				wb,
				proxy,
				ProxyBypass))
			{
				throw new MacroPlaybackException(
					this,
					Localization.GetString(41805),
					-2000);
			}
		}

		#endregion Methods
	}
}
