/*
 * Stores user-scoped application settings as named values under one key in HKEY_CURRENT_USER and
 * reads them back for the settings framework. Each property must carry exactly one of the user or
 * application scope attributes. Application-scoped values are never written and are read back with
 * no stored value. Upgrade looks for the newest numeric subkey older than the current version,
 * then clears the current key and copies that subkey's values into it.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using Microsoft.Win32;

internal sealed class RegistrySettingsProvider : SettingsProvider, IApplicationSettingsProvider
{
  public override string ApplicationName
  {
    get
    {
      return StringTable.act(-1313121899);
    }
    // Assignments are ignored; the name is fixed.
    set
    {
    }
  }

  public override void Initialize(string name, NameValueCollection config)
  {
    // The name passed in by the framework is replaced by the fixed application name.
    base.Initialize(this.ApplicationName, config);
  }

  public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection values)
  {
    string version = this.GetCurrentVersion();
    foreach (SettingsPropertyValue propertyValue in values)
    {
      // Only changed, non-null, user-scoped values are written. Each goes under its property name
      // in the settings key, which is created if missing.
      if (!propertyValue.IsDirty || propertyValue.SerializedValue == null || this.IsApplicationScoped(propertyValue.Property))
        continue;
      using (RegistryKey registryKey = this.OpenSettingsKey(propertyValue.Property, version))
        registryKey.SetValue(propertyValue.Name, propertyValue.SerializedValue);
    }
  }

  public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection properties)
  {
    SettingsPropertyValueCollection values = new SettingsPropertyValueCollection();
    string version = this.GetCurrentVersion();
    foreach (SettingsProperty settingsProperty in properties)
    {
      SettingsPropertyValue propertyValue = this.GetPropertyValue(settingsProperty, version);
      values.Add(propertyValue);
    }
    return values;
  }

  private SettingsPropertyValue GetPropertyValue(SettingsProperty property, string version)
  {
    SettingsPropertyValue propertyValue = new SettingsPropertyValue(property);
    // Application-scoped properties are returned with no serialized value, leaving the framework
    // to supply their defaults.
    if (this.IsUserScoped(property))
    {
      using (RegistryKey registryKey = this.OpenSettingsKey(property, version))
        propertyValue.SerializedValue = registryKey.GetValue(property.Name);
    }
    // The value is marked clean so a later save does not write back values that were only read.
    propertyValue.IsDirty = false;
    return propertyValue;
  }

  private bool IsApplicationScoped(SettingsProperty property)
  {
    return this.HasScope(property, typeof (ApplicationScopedSettingAttribute));
  }

  private bool IsUserScoped(SettingsProperty property)
  {
    return this.HasScope(property, typeof (UserScopedSettingAttribute));
  }

  private bool HasScope(SettingsProperty property, Type scopeType)
  {
    bool flag1 = property.Attributes[(object) typeof (ApplicationScopedSettingAttribute)] != null;
    bool flag2 = property.Attributes[(object) typeof (UserScopedSettingAttribute)] != null;
    // Having both attributes or neither is a configuration error, raised on the first read or
    // write of that property.
    if (flag2 && flag1)
      throw new Exception(StringTable.act(-1313119347) + property.Name);
    if (!flag2 && !flag1)
      throw new Exception(StringTable.act(-1313119375) + property.Name);
    if (scopeType == typeof (ApplicationScopedSettingAttribute))
      return flag1;
    if (scopeType == typeof (UserScopedSettingAttribute))
      return flag2;
    return false;
  }

  private RegistryKey OpenSettingsKey(SettingsProperty property, string version)
  {
    RegistryKey registryKey = Registry.CurrentUser;
    return registryKey.CreateSubKey(this.GetSettingsKeyPath(version));
  }

  private string GetSettingsKeyPath(string version)
  {
    // Returns the base key path whatever the version, so all versions share one key.
    return this.GetBaseKeyPath();
  }

  private string GetBaseKeyPath()
  {
    return string.Format(StringTable.act(-1313119433), (object) StringTable.act(-1313119458), (object) StringTable.act(-1313121899));
  }

  private string GetPreviousVersionName()
  {
    Version version1 = new Version(this.GetCurrentVersion());
    Version version2 = null;
    using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(this.GetBaseKeyPath(), false))
    {
      if (registryKey != null)
      {
        // With a current version of 2.0 and subkeys 1.5, 1.9, 3.0 and a non-numeric name, the
        // result is 1.9. Names that fail to parse are skipped by the empty catch.
        foreach (string subKeyName in registryKey.GetSubKeyNames())
        {
          try
          {
            Version version3 = new Version(subKeyName);
            if (version3 >= version1)
              continue;
            if (version2 == (Version) null || version3 > version2)
              version2 = version3;
          }
          catch
          {
          }
        }
      }
    }
    if (!(version2 != (Version) null))
      return (string) null;
    return version2.ToString();
  }

  private string GetCurrentVersion()
  {
    return StringTable.act(-1313119470);
  }

  public SettingsPropertyValue GetPreviousVersion(SettingsContext context, SettingsProperty property)
  {
    string str = this.GetPreviousVersionName();
    if (this.IsApplicationScoped(property) || string.IsNullOrEmpty(str))
      return new SettingsPropertyValue(property) { PropertyValue = (object) null };
    return this.GetPropertyValue(property, str);
  }

  public void Reset(SettingsContext context)
  {
    try
    {
      RegistryKey currentUser = Registry.CurrentUser;
      // DeleteSubKeyTree throws ArgumentException when the key is absent, so resetting with no
      // stored settings does nothing.
      currentUser.DeleteSubKeyTree(this.GetSettingsKeyPath(this.GetCurrentVersion()));
    }
    catch (ArgumentException)
    {
    }
  }

  public void Upgrade(SettingsContext context, SettingsPropertyCollection properties)
  {
    string str1 = this.GetPreviousVersionName();
    // Nothing is copied when no older version exists or when its key path equals the current one.
    if (string.IsNullOrEmpty(str1) || this.GetSettingsKeyPath(str1) == this.GetSettingsKeyPath(this.GetCurrentVersion()))
      return;
    // The current key is cleared first so that values absent from the older version do not
    // survive.
    this.Reset(context);
    string currentVersion = this.GetCurrentVersion();
    using (RegistryKey registryKey1 = Registry.CurrentUser.OpenSubKey(this.GetSettingsKeyPath(str1), false))
    {
      using (RegistryKey registryKey2 = Registry.CurrentUser.CreateSubKey(this.GetSettingsKeyPath(currentVersion), RegistryKeyPermissionCheck.ReadWriteSubTree))
      {
        foreach (string str2 in registryKey1.GetValueNames())
        {
          object obj = registryKey1.GetValue(str2);
          // Null values are skipped; all others are copied as read.
          if (obj != null)
            registryKey2.SetValue(str2, obj);
        }
      }
    }
  }
}
