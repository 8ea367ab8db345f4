/*
 * Declares P/Invoke bindings into urlmon.dll for downloading URLs to files or the cache, for
 * getting and setting session options, and for registering bind status callbacks, plus wrappers
 * that toggle navigation sounds.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using valdaNia.Core.ComInterop.Interfaces;
using valdaNia.Core.WinAPI.Constants;
using UCM = System.Runtime.InteropServices.UnmanagedType;

namespace valdaNia.Core.WinApi.Declarations
{
    public static class UrlMonDll
    {
        /// <summary>
        /// Session options of UrlMkSetSessionOption / UrlMkGetSessionOption.
        /// </summary>
        public enum URLMON_OPTION
        {
            URLMON_OPTION_USERAGENT = 0x10000001,
            URLMON_OPTION_USERAGENT_REFRESH = 0x10000002
        }

		/// <summary>
		/// The HRESULT comes back as an int, and the caller sizes szFileName and passes that
		/// capacity as dwBufLength to receive the cached path.
		/// </summary>
		[DllImport("urlmon.dll", EntryPoint = "URLDownloadToCacheFileW", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
		public static extern int URLDownloadToCacheFile(
			Int32 lpUnkcaller,
			String szURL,
			StringBuilder szFileName,
			Int32 dwBufLength,
			Int32 dwReserved,
			IntPtr IBindStatusCallback);

		/// <summary>
		/// With PreserveSig false, a failing HRESULT is raised as an exception instead of being
		/// returned.
		/// </summary>
		[DllImport("urlmon.dll", EntryPoint = "URLDownloadToFileW", CharSet = CharSet.Unicode, ExactSpelling = true, PreserveSig = false)]
		public static extern void URLDownloadToFile(
			[MarshalAs(UCM.IUnknown)] Object pCaller,
			String szURL,
			String szFileName,
			Int32 dwReserved,
			IntPtr IBindStatusCallback);

		[DllImport("urlmon.dll", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
		internal static extern int CoInternetSetFeatureEnabled(INTERNETFEATURELIST FeatureEntry, Int32 dwFlags, bool fEnable);

		/// <summary>
		/// pBuffer is marshalled as an ANSI string, and dwBufferLength comes from the caller rather
		/// than being derived from pBuffer.
		/// </summary>
		[DllImport("urlmon.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
		public static extern int UrlMkSetSessionOption(
			Int32 dwOption,
			String pBuffer,
			Int32 dwBufferLength,
			Int32 dwReserved);

		/// <summary>
		/// pdwBufferLength is passed by reference so the call can report a length back.
		/// </summary>
		[DllImport("urlmon.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
		public static extern int UrlMkGetSessionOption(
			Int32 dwOption,
			StringBuilder pBuffer,
			Int32 dwBufferLength,
			ref Int32 pdwBufferLength,
			Int32 dwReserved);


		[DllImport("urlmon.dll")]
		public static extern IntPtr RegisterBindStatusCallback(
			IBindCtx pbc,
			IBindStatusCallback pbsc,
			out IBindStatusCallback ppbscPrevious, 
			uint reserved); 
		
		
	    /// <summary>
	    /// The returned status is discarded, and EnableNavigationSounds passes the same flags with
	    /// false.
	    /// </summary>
	    public static void DisableNavigationSounds()
	    {
		    CoInternetSetFeatureEnabled(INTERNETFEATURELIST.FEATURE_DISABLE_NAVIGATION_SOUNDS, 2, true);            
	    }

	    public static void EnableNavigationSounds()
	    {
		    CoInternetSetFeatureEnabled(INTERNETFEATURELIST.FEATURE_DISABLE_NAVIGATION_SOUNDS, 2, false);
	    }
    }
}
