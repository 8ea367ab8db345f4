using System.Collections.Specialized;
using System.Configuration;
using Microsoft.Win32;

namespace valdaNiaEditor
{
    /// <summary>
    /// Keeps the editor's user settings as string values under its own key in HKEY_CURRENT_USER
    /// (Software\Priveren\valdaNiaEditor\Settings); a value not stored yet reads as the default.
    /// </summary>
    public class RegistrySettingsProvider : SettingsProvider, IApplicationSettingsProvider
    {
        private const string SettingsKey = RegistryTasks.EditorKey + "\\Settings";

        public override string ApplicationName
        {
            get { return CommonConstants.ProductName; }
            set { }
        }

        public override void Initialize(string name, NameValueCollection config)
        {
            base.Initialize(ApplicationName, config);
        }

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
        {
            var values = new SettingsPropertyValueCollection();
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(SettingsKey))
            {
                foreach (SettingsProperty property in collection)
                {
                    var value = new SettingsPropertyValue(property) { IsDirty = false };
                    object stored = key?.GetValue(property.Name);
                    if (stored != null)
                        value.SerializedValue = stored;
                    values.Add(value);
                }
            }
            return values;
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SettingsKey))
            {
                foreach (SettingsPropertyValue value in collection)
                {
                    if (value.IsDirty && value.SerializedValue != null)
                        key.SetValue(value.Name, value.SerializedValue);
                }
            }
        }

        public SettingsPropertyValue GetPreviousVersion(SettingsContext context, SettingsProperty property)
        {
            return new SettingsPropertyValue(property);
        }

        public void Reset(SettingsContext context)
        {
            Registry.CurrentUser.DeleteSubKeyTree(SettingsKey, false);
        }

        public void Upgrade(SettingsContext context, SettingsPropertyCollection properties)
        {
        }
    }
}
