using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using valdaNia.Core.Helpers;
using valdaNia.Core.WinApi.Declarations;

namespace valdaNia.Core.DialogManager.Helpers
{
	/// <summary>
	/// IEResourceHelper provides wrapper to IE resources
	/// </summary>
	public static class IEResourceHelper
	{
		/// <summary>
		/// Value passed to LoadLibraryEx so the resource file is mapped for reading strings only,
		/// without running its code.
		/// </summary>
		private const uint LoadLibraryAsDataFile = 2;

		private const string LegacyIEResourceFile = "<ie7-8-resource-file>";
		private const string IEResourceFile = "<ie9-11-resource-file>";
		private const string PrintResourceFile = "<print-resource-file>";

		/// <summary>
		/// Window class of the download manager's message box
		/// </summary>
		public const string MessageBoxClass = Constants.NormalDialogClass;

		/// <summary>
		/// Window class of the download notification bar
		/// </summary>
		public const string NotificationBarClass = Constants.NotificationBarClass;

		public const string NotificationBarNotFound = "The window has no download notification bar";

		private static string _alertDialogTitle;
		private static string _webBrowserDialogTitle;
		private static string _webPageDialogSubtitle;

		private static string _browserConfirmDialogTitle;

		private static string _beforeDownloadDialogTitle;
		private static string _saveWebpageDialogTitle;
		private static string _downloadManagerDialogTitle;
		private static string _uploadDialogTitle;

		private static string _printDialogCaption;
		private static string _savePrintOutputAsCaption;
		
		/// <summary>
		/// Gets the title of alert dialog in the current Locale
		/// </summary>
		public static string AlertDialogTitle
		{
			get
			{
				// Cached lazily; a null or empty cached value is looked up again on every access.
				if (string.IsNullOrEmpty(_alertDialogTitle))
				{
					// Below major version 8 the title stays null, and every later read retries the
					// lookup.
					if (IEUtils.IEVersionMajor >= 8)
					{
						_alertDialogTitle = GetMUIResource(2350, "Windows Internet Explorer");
					}
				}

				return _alertDialogTitle;
			}
		}

		/// <summary>
		/// Gets the title of WebBrowser control dialog in the current Locale
		/// </summary>
		public static string WebBrowserDialogTitle
		{
			get
			{
				if (string.IsNullOrEmpty(_webBrowserDialogTitle))
				{
					if (IEUtils.IEVersionMajor >= 8)
					{
						_webBrowserDialogTitle = GetMUIResource(2251, "Web Browser");
					}
				}

				return _webBrowserDialogTitle;
			}
		}

		/// <summary>
		/// Gets the WebPage dialog subtitle in the current Locale. The subtitle format is like "The page at '{0}' says:"
		/// </summary>
		public static string WebPageDialogSubtitle
		{
			get
			{
				if (string.IsNullOrEmpty(_webPageDialogSubtitle))
				{
					_webPageDialogSubtitle = GetMUIResource(5301, "The page at '{0}' says:");
				}

				return _webPageDialogSubtitle;
			}
		}

		/// <summary>
		/// Gets the title of browser confirm dialog in the current Locale
		/// </summary>
		public static string BrowserConfirmDialogTitle
		{
			get
			{
				if (string.IsNullOrEmpty(_browserConfirmDialogTitle))
				{
					_browserConfirmDialogTitle = GetMUIResource(2213, "Webpage Dialog");
				}

				return _browserConfirmDialogTitle;
			}
		}

		/// <summary>
		/// Gets the title of BeforeDownload dialog in the current Locale
		/// </summary>
		public static string BeforeDownloadDialogTitle
		{
			get
			{
				if (string.IsNullOrEmpty(_beforeDownloadDialogTitle))
				{
					// Hard-coded rather than read from resources, so this title is not localized.
					_beforeDownloadDialogTitle = IEUtils.IEVersionMajor > 10 ? "Opening" : "Webpage Dialog";
				}

				return _beforeDownloadDialogTitle;
			}
		}

		/// <summary>
		/// Gets the title of SaveWebpage dialog in the current Locale
		/// </summary>
		public static string SaveWebpageDialogTitle
		{
			get
			{
				if (string.IsNullOrEmpty(_saveWebpageDialogTitle))
				{
					_saveWebpageDialogTitle = LoadMUIResource(GetMUIFilePath(LegacyIEResourceFile), 17238, "Save Webpage");

					// The resource string may hold several titles separated by '|'; only the first
					// is used. Example: "A|B" gives "A".
					string[] subtitles = _saveWebpageDialogTitle.Split(new[] { '|' });
					if (subtitles.Length > 1)
					{
						_saveWebpageDialogTitle = subtitles[0];
					}
				}

				return _saveWebpageDialogTitle;
			}
		}

		/// <summary>
		/// Gets the title of download manager dialog in the current Locale
		/// </summary>
		public static string DownloadManagerDialogTitle
		{
			get
			{
				if (string.IsNullOrEmpty(_downloadManagerDialogTitle))
				{
					// Example: with InPrivate off and major version 9 the fallback becomes
					// "Webpage Dialog - Microsoft Internet Explorer".
					string localizedNamePattern = IEUtils.IsIEInPrivate ? "{0} - InPrivate" : "{0} - Microsoft Internet Explorer";
					string formattedLocalizedNamePattern = string.Format(localizedNamePattern,
					                                                     IEUtils.IEVersionMajor > 10
					                                                     	? "Opening"
					                                                     	: "Webpage Dialog");

					// The resource id differs between InPrivate and normal mode; the formatted
					// pattern is used only if the lookup fails.
					_downloadManagerDialogTitle = LoadMUIResource(GetMUIFilePath(LegacyIEResourceFile), IEUtils.IsIEInPrivate ? 53320u : 53323u, formattedLocalizedNamePattern);
				}

				return _downloadManagerDialogTitle;
			}
		}

		/// <summary>
		/// Gets the title of file upload dialog in the current Locale
		/// </summary>
		public static string UploadDialogTitle
		{
			get
			{
				if (string.IsNullOrEmpty(_uploadDialogTitle))
				{
					_uploadDialogTitle = GetMUIResource(5444, "Choose File to Upload");

					string[] subtitles = _uploadDialogTitle.Split(new[] { '|' });
					if (subtitles.Length > 1)
					{
						_uploadDialogTitle = subtitles[0];
					}
				}

				return _uploadDialogTitle;
			}
		}

		/// <summary>
		/// Gets the title of print dialog in the current Locale.
		/// </summary>
		public static string PrintDialogCaption
		{
			get
			{
				if (string.IsNullOrEmpty(_printDialogCaption))
				{
					_printDialogCaption = GetMUIResource(20027, "Print");
				}

				return _printDialogCaption;
			}
		}

		/// <summary>
		/// Gets the title of save print output as dialog in the current Locale
		/// </summary>
		public static string SavePrintOutputAsCaption
		{
			get
			{
				if (string.IsNullOrEmpty(_savePrintOutputAsCaption))
				{
					_savePrintOutputAsCaption = LoadMUIResource(GetMUIFilePath(PrintResourceFile), 505, "Save Print Output As");
				}

				return _savePrintOutputAsCaption;
			}
		}

		private static string GetMUIFilePath(string fileName)
		{
			// Resource files are looked for in the System folder's subfolder named after the
			// current UI culture, so the titles follow the user's UI language.
			string cultureFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), System.Globalization.CultureInfo.CurrentUICulture.Name);
			return Path.Combine(cultureFolder, fileName);
		}

		private static string GetMUIResource(uint resourceId, string defaultResourceValue)
		{
			string phrasesDll;
			// Only major versions 7 to 11 read resources; any other version gets the English
			// default.
			if (IEUtils.IEVersionMajor == 7 || IEUtils.IEVersionMajor == 8)
			{
				phrasesDll = GetMUIFilePath(LegacyIEResourceFile);
				return LoadMUIResource(phrasesDll, resourceId, defaultResourceValue);
			}
			if (IEUtils.IEVersionMajor >= 9 && IEUtils.IEVersionMajor <= 11)
			{
				phrasesDll = GetMUIFilePath(IEResourceFile);
				return LoadMUIResource(phrasesDll, resourceId, defaultResourceValue);
			}
			return defaultResourceValue;
		}

		[DebuggerStepThrough]
		private static string LoadMUIResource(string resourceFile, uint resourceId, string defaultResourceValue)
		{
			IntPtr resourceLibrary = IntPtr.Zero;
			try
			{
				// Any failure in loading, whether an exception or a zero handle, falls back to the
				// default text.
				resourceLibrary = Kernel32Dll.LoadLibraryEx(resourceFile, IntPtr.Zero, LoadLibraryAsDataFile);
			}
			catch (Exception)
			{
				return defaultResourceValue;
			}
			if (resourceLibrary == IntPtr.Zero)
			{
				return defaultResourceValue;
			}

			var buffer = new StringBuilder(255);

			// Strings longer than 254 characters are truncated by the 255-character buffer; a
			// length of 0 means the string is missing and the default is used.
			int bufferLength = User32Dll.LoadString(resourceLibrary, resourceId, buffer, 255);
			if (bufferLength <= 0)
			{
				return defaultResourceValue;
			}

			return buffer.ToString(0, bufferLength);
		}
	}
}
