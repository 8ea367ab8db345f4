using System;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// urlmon.dll functions
/// </summary>

internal static class UrlMonNative
{
  public static void DisableSecurityFeature()
  {
    CoInternetSetFeatureEnabled(InternetFeatureList.FEATURE_DISABLE_NAVIGATION_SOUNDS, 2, false);
  }

  public static void EnableSecurityFeature()
  {
    CoInternetSetFeatureEnabled(InternetFeatureList.FEATURE_DISABLE_NAVIGATION_SOUNDS, 2, true);
  }

  #region Extern methods

  [DllImport("urlmon.dll", CharSet = CharSet.Unicode, SetLastError = true, ExactSpelling = true)]
  internal static extern int CoInternetSetFeatureEnabled(InternetFeatureList FeatureEntry, int dwFlags, bool fEnable);

  [DllImport("urlmon.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
  public static extern int UrlMkSetSessionOption(int dwOption, string pBuffer, int dwBufferLength, int dwReserved);

  [DllImport("urlmon.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
  public static extern int UrlMkGetSessionOption(int dwOption, StringBuilder pBuffer, int dwBufferLength, ref int pdwBufferLength, int dwReserved);

  [DllImport("urlmon.dll", CharSet = CharSet.Unicode, SetLastError = true, ExactSpelling = true)]
  public static extern int URLDownloadToCacheFileW(int p0, string p1, StringBuilder p2, int p3, int p4, IntPtr p5);

  #endregion // Extern methods
};
