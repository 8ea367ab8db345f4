using Microsoft.Win32;

namespace valdaNiaEditor
{
    /// <summary>
    /// Reads the editor's switches from its key under HKEY_CURRENT_USER.
    /// </summary>
    internal static class RegistryTasks
    {
        internal const string EditorKey = "Software\\" + CommonConstants.CompanyName + "\\" + CommonConstants.ProductName;

        /// <summary>
        /// True only when the PlayAllowed value is present and not 0; a missing key or value reads
        /// as not allowed.
        /// </summary>
        public static bool GetPlayAllowed()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(EditorKey))
            {
                object value = key?.GetValue("PlayAllowed");
                return value != null && value.ToString() != "0";
            }
        }
    }
}
