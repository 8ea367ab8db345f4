/*
 * Keeps user-scoped settings as named values under one HKEY_CURRENT_USER key, built from a fixed
 * company segment and ApplicationName, for the .NET settings framework. Reads go through
 * getPropertyValue and writes through SetPropertyValues, and both open the key through
 * getRegistryKey. Each call passes a version "section" along, but getKeyPath ignores it, so every
 * version reads and writes the same key. Application-scoped settings are never read from or
 * written to the registry. For upgrades, earlier versions are looked for as subkeys of the
 * settings key whose names parse as a Version lower than the current one.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using Microsoft.Win32;

namespace valdaNia.Core.Helpers
{
    public class RegistrySettingsProvider : SettingsProvider, IApplicationSettingsProvider
    {
        /// <summary>
        /// The name is fixed, and assignments from the settings framework are dropped, so the key
        /// path never changes at run time.
        /// </summary>
        public override string ApplicationName
        {
            get { return "valdaNia"; }
            set
            {
                // do nothing
            }
        }

        /// <summary>
        /// Whatever provider name the configuration passes is replaced by ApplicationName before
        /// base initialisation.
        /// </summary>
        public override void Initialize(string name, NameValueCollection col)
        {
            name = ApplicationName;
            base.Initialize(name, col);
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection propvals)
        {
            string section = getSectionName();
            foreach (SettingsPropertyValue pv in propvals)
            {
                // Unchanged values and null serialized values are skipped. The scope check runs
                // only after those tests, and it throws if the property has both scope attributes
                // or neither.
                if (pv.IsDirty && pv.SerializedValue != null && !isApplicationScoped(pv.Property))
                {
                    // CreateSubKey opens the key, or creates it on the first save, and the using
                    // block closes it again after each single value.
                    using (RegistryKey k = getRegistryKey(pv.Property, section))
                        k.SetValue(pv.Name, pv.SerializedValue);
                }
            }
        }

        /// <summary>
        /// One value is returned per requested property, in the same order; a property without a
        /// scope attribute makes the whole call throw.
        /// </summary>
        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection props)
        {
            var values = new SettingsPropertyValueCollection();
            
            string section = getSectionName();
            foreach (SettingsProperty prop in props)
            {
                SettingsPropertyValue val = getPropertyValue(prop, section);
                values.Add(val);
            }

            return values;
        }

        private SettingsPropertyValue getPropertyValue(SettingsProperty prop, string section)
        {
            var pv = new SettingsPropertyValue(prop);

            // Only user-scoped properties are read; for application-scoped ones SerializedValue
            // stays unset. GetValue yields null when the name has no value under the key.
            if (isUserScoped(prop))
                using (RegistryKey k = getRegistryKey(prop, section))
                    pv.SerializedValue = k.GetValue(prop.Name);

            // Marked unchanged so that SetPropertyValues does not write a just-loaded value back
            // unless the caller changes it.
            pv.IsDirty = false;

            return pv;
        }

        private bool isApplicationScoped(SettingsProperty prop)
        {
            return isScopeDefined(prop, typeof(ApplicationScopedSettingAttribute));
        }
        
        private bool isUserScoped(SettingsProperty prop)
        {
            return isScopeDefined(prop, typeof(UserScopedSettingAttribute));
        }
        
        /// <summary>
        /// Both attributes are validated before answering, so asking about either scope throws for
        /// a property that has both or none. Any attrType other than the two scope attributes gives
        /// false.
        /// </summary>
        private bool isScopeDefined(SettingsProperty prop, Type attrType)
        {
            bool applicationDefined = prop.Attributes[typeof(ApplicationScopedSettingAttribute)] != null;
            bool userDefined = prop.Attributes[typeof(UserScopedSettingAttribute)] != null;

            if (applicationDefined && userDefined)
                throw new Exception("Only one scope allowed on setting: " + prop.Name);

            if (!userDefined && !applicationDefined)
                throw new Exception("No scope defined for setting: " + prop.Name);

            if (attrType == typeof(ApplicationScopedSettingAttribute))
                return applicationDefined;
            if (attrType == typeof(UserScopedSettingAttribute))
                return userDefined;

            return false;
        }

        /// <summary>
        /// The property and section are not used; the key depends only on ApplicationName.
        /// </summary>
        private RegistryKey getRegistryKey(SettingsProperty prop, string section)
        {
            return Registry.CurrentUser.CreateSubKey(getKeyPath(section));
        }
        
        private string getKeyPath(string section)
        {
            return getSettingsPath();
        }

        private string getSettingsPath()
        {
            return String.Format("Software\\{0}\\{1}\\SettingsProvider\\", "LanbeVel", ApplicationName);
        }

        private string getPreviousVersionString()
        {
            var currentVersion = new Version(getCurrentVersionString());
            Version previousVersion = null;

            using (RegistryKey app = Registry.CurrentUser.OpenSubKey(getSettingsPath(), false))
                if (app != null)
                    foreach (string key in app.GetSubKeyNames())
                    {
                        try
                        {
                            var ver = new Version(key);
                            if (ver >= currentVersion)
                                continue;

                            if (previousVersion == null || (ver > previousVersion))
                                previousVersion = ver;
                        }
                        catch
                        {
                            // error converting string to Version (ignore)
                        }
                    }

            if (previousVersion == null)
                return null;
            else
                return previousVersion.ToString();
        }
        
        private string getSectionName()
        {
            return getCurrentVersionString();
        }

        private string getCurrentVersionString()
        {
            return "7.2.2.1254";
        }

        /// <summary>
        /// Application-scoped properties, and the case where no earlier version exists, both yield
        /// an empty value. Otherwise the value is read through getPropertyValue, whose key path
        /// does not depend on the section.
        /// </summary>
        public SettingsPropertyValue GetPreviousVersion(SettingsContext context, SettingsProperty prop)
        {
            string section = getPreviousVersionString();
            if (isApplicationScoped(prop) || String.IsNullOrEmpty(section))
            {
                var pv = new SettingsPropertyValue(prop);
                pv.PropertyValue = null;
                return pv;
            }
            return getPropertyValue(prop, section);
        }
        
        public void Reset(SettingsContext context)
        {
            try
            {
                // Removes the whole settings key with all its values and subkeys. DeleteSubKeyTree
                // throws ArgumentException when the key is absent, and that case counts as already
                // reset.
                Registry.CurrentUser.DeleteSubKeyTree(getKeyPath(getCurrentVersionString()));
            }
            catch (ArgumentException)
            {
                // the subkey does not exist (ignore)
            }
        }
        
        public void Upgrade(SettingsContext context, SettingsPropertyCollection properties)
        {
            string previousSection = getPreviousVersionString();
            if (String.IsNullOrEmpty(previousSection))
                return;
            // All versions share one key (getKeyPath ignores the section): nothing to copy, and
            // Reset would delete the key read below.
            if (getKeyPath(previousSection) == getKeyPath(getCurrentVersionString()))
                return;

            // Current values are cleared first; then each non-null value of the previous key is
            // copied across under the same name.
            Reset(context);
            string currentSection = getCurrentVersionString();

            using (RegistryKey prevKey = Registry.CurrentUser.OpenSubKey(getKeyPath(previousSection), false))
            using (RegistryKey curKey = Registry.CurrentUser.CreateSubKey(getKeyPath(currentSection), RegistryKeyPermissionCheck.ReadWriteSubTree))
                foreach (string valueName in prevKey.GetValueNames())
                {
                    object val = prevKey.GetValue(valueName);
                    if (val != null)
                        curKey.SetValue(valueName, val);
                }
        }
    }
}
