/*
 * Reads strings from the string resources of system library files, choosing the file by the
 * version BrowserDocuments.GetIeVersion() reports. Each public getter loads on first use and then
 * returns a cached static field. A null or empty result is not kept, so the next call tries again.
 * When the file is missing, the module cannot be loaded or the resource is empty, the StringTable
 * default is returned and cached instead.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

internal static class SystemFileLocator
{
    private static string m_LocalizedLibraryPath;
    private static string m_LegacyLibraryPath;
    private static string m_ResourceLibraryPath;
    private static string m_FallbackLibraryPath;
    private static string m_PrimaryLibraryVersion;
    private static string m_FileVersionString;

    /// <summary>
    /// Only for version 8 or later; below that the field stays unset and null is returned.
    /// </summary>
    public static string GetLocalizedLibraryPath()
    {
        if (string.IsNullOrEmpty(m_LocalizedLibraryPath) && (BrowserDocuments.GetIeVersion() >= 8))
        {
            m_LocalizedLibraryPath = LoadBrowserString(2350u, StringTable.act(-1313128049));
        }
        return m_LocalizedLibraryPath;
    }

    public static string GetLegacyLibraryPath()
    {
        if (string.IsNullOrEmpty(m_LegacyLibraryPath) && (BrowserDocuments.GetIeVersion() >= 8))
        {
            m_LegacyLibraryPath = LoadBrowserString(2251u, StringTable.act(-1313128046));
        }
        return m_LegacyLibraryPath;
    }

    /// <summary>
    /// Not gated by version; unknown versions still yield the default through LoadBrowserString.
    /// </summary>
    public static string GetResourceLibraryPath()
    {
        if (string.IsNullOrEmpty(m_ResourceLibraryPath))
        {
            m_ResourceLibraryPath = LoadBrowserString(5301u, StringTable.act(-1313128096));
        }
        return m_ResourceLibraryPath;
    }

    public static string GetFallbackLibraryPath()
    {
        if (string.IsNullOrEmpty(m_FallbackLibraryPath))
        {
            m_FallbackLibraryPath = LoadBrowserString(2213u, StringTable.act(-1313128119));
        }
        return m_FallbackLibraryPath;
    }

    public static string GetPrimaryLibraryVersion()
    {
        if (string.IsNullOrEmpty(m_PrimaryLibraryVersion))
        {
            string libraryPath = GetLocalizedSystemFilePath(StringTable.act(-1313128151));
            m_PrimaryLibraryVersion = LoadResourceString(libraryPath, 17238u, StringTable.act(-1313128141));
            // Keeps the text before the first '|' when there are several parts, e.g. "a|b" gives
            // "a"; text without '|' is kept whole.
            string[] parts = m_PrimaryLibraryVersion.Split(new char[] { '|' });
            if (parts.Length > 1)
            {
                m_PrimaryLibraryVersion = parts[0];
            }
        }
        return m_PrimaryLibraryVersion;
    }

    public static string GetFileVersionString()
    {
        if (string.IsNullOrEmpty(m_FileVersionString))
        {
            string libraryPath = GetLocalizedSystemFilePath(StringTable.act(-1313128151));
            // Reads from the same library as GetPrimaryLibraryVersion but keeps the whole string.
            m_FileVersionString = LoadResourceString(libraryPath, 53323u, StringTable.act(-1313128162));
        }
        return m_FileVersionString;
    }

    private static string GetSystemFilePath(string fileName)
    {
        string systemFolder = Environment.GetFolderPath(Environment.SpecialFolder.System);
        return Path.Combine(systemFolder, fileName);
    }

    private static string GetLocalizedSystemFilePath(string fileName)
    {
        string systemFolder = Environment.GetFolderPath(Environment.SpecialFolder.System);
        string cultureFolder = Path.Combine(systemFolder, CultureInfo.CurrentUICulture.IetfLanguageTag);
        return Path.Combine(cultureFolder, fileName);
    }

    /// <summary>
    /// Version 6 uses a file directly in the system folder. Versions 7 and 8 and versions 9 to 11
    /// use two different files under the culture subfolder. Any other version returns the default
    /// without loading.
    /// </summary>
    private static string LoadBrowserString(uint resourceId, string defaultValue)
    {
        string libraryPath;
        switch (BrowserDocuments.GetIeVersion())
        {
            case 6:
                libraryPath = GetSystemFilePath(StringTable.act(-1313128241));
                break;

            case 7:
            case 8:
                libraryPath = GetLocalizedSystemFilePath(StringTable.act(-1313128151));
                break;

            case 9:
            case 10:
            case 11:
                libraryPath = GetLocalizedSystemFilePath(StringTable.act(-1313128227));
                break;

            default:
                return defaultValue;
        }
        return LoadResourceString(libraryPath, resourceId, defaultValue);
    }

    /// <summary>
    /// Returns the default when the file is absent, the module handle is zero or the read returns
    /// length 0.
    /// </summary>
    private static string LoadResourceString(string libraryPath, uint resourceId, string defaultValue)
    {
        if (!File.Exists(libraryPath))
        {
            return defaultValue;
        }
        IntPtr module = FileHandleNative.dii(libraryPath, IntPtr.Zero, 2u);
        if (module == IntPtr.Zero)
        {
            return defaultValue;
        }
        // At most 255 characters are read, and the returned length trims the buffer to exactly the
        // text written.
        StringBuilder buffer = new StringBuilder(255);
        int length = NativeMethods.avn(module, resourceId, buffer, 255);
        if (length == 0)
        {
            return defaultValue;
        }
        return buffer.ToString(0, length);
    }
}
