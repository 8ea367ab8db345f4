namespace valdaNia.Core
{
    using valdaNia.Core.Helpers;
    using System.Configuration;

    /// <summary>
    /// The engine's user settings (folders, timeouts, editor, encryption, logging). Callers reach
    /// it as valdaNia.Core.Settings.Default; like the other settings classes of the program it is
    /// kept per user in the registry by RegistrySettingsProvider.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.SettingsProvider(typeof(RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.UserScopedSetting()]
        public string EncryptionPassword
        {
            get
            {
                return ((string)(this["EncryptionPassword"]));
            }
            set
            {
                this["EncryptionPassword"] = value;
            }
        }

        [global::System.Configuration.SettingsProvider(typeof(RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("No")]
        [global::System.Configuration.UserScopedSetting()]
        public valdaNia.Core.Entities.Enums.EncryptionPasswordMode EncryptionPasswordMode
        {
            get
            {
                return ((valdaNia.Core.Entities.Enums.EncryptionPasswordMode)(this["EncryptionPasswordMode"]));
            }
            set
            {
                this["EncryptionPasswordMode"] = value;
            }
        }

        [global::System.Configuration.SettingsProvider(typeof(RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.UserScopedSetting()]
        public string ExtEditor
        {
            get
            {
                return ((string)(this["ExtEditor"]));
            }
            set
            {
                this["ExtEditor"] = value;
            }
        }

        [global::System.Configuration.SettingsProvider(typeof(RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.UserScopedSetting()]
        public string FolderDataSources
        {
            get
            {
                return ((string)(this["FolderDataSources"]));
            }
            set
            {
                this["FolderDataSources"] = value;
            }
        }

        [global::System.Configuration.SettingsProvider(typeof(RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.UserScopedSetting()]
        public string FolderDownloads
        {
            get
            {
                return ((string)(this["FolderDownloads"]));
            }
            set
            {
                this["FolderDownloads"] = value;
            }
        }

        [global::System.Configuration.SettingsProvider(typeof(RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.UserScopedSetting()]
        public string FolderLogs
        {
            get
            {
                return ((string)(this["FolderLogs"]));
            }
            set
            {
                this["FolderLogs"] = value;
            }
        }

        [global::System.Configuration.SettingsProvider(typeof(RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.UserScopedSetting()]
        public string FolderMacros
        {
            get
            {
                return ((string)(this["FolderMacros"]));
            }
            set
            {
                this["FolderMacros"] = value;
            }
        }

        [global::System.Configuration.SettingsProvider(typeof(RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.UserScopedSetting()]
        public string InterfaceType
        {
            get
            {
                return ((string)(this["InterfaceType"]));
            }
            set
            {
                this["InterfaceType"] = value;
            }
        }

        [global::System.Configuration.SettingsProvider(typeof(RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.UserScopedSetting()]
        public string LicenseKey
        {
            get
            {
                return ((string)(this["LicenseKey"]));
            }
            set
            {
                this["LicenseKey"] = value;
            }
        }

        [global::System.Configuration.SettingsProvider(typeof(RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.UserScopedSetting()]
        public bool LogEvents
        {
            get
            {
                return ((bool)(this["LogEvents"]));
            }
            set
            {
                this["LogEvents"] = value;
            }
        }

        [global::System.Configuration.SettingsProvider(typeof(RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("#Current")]
        [global::System.Configuration.UserScopedSetting()]
        public string NewMacroName
        {
            get
            {
                return ((string)(this["NewMacroName"]));
            }
            set
            {
                this["NewMacroName"] = value;
            }
        }

        [global::System.Configuration.SettingsProvider(typeof(RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.UserScopedSetting()]
        public bool NoMru
        {
            get
            {
                return ((bool)(this["NoMru"]));
            }
            set
            {
                this["NoMru"] = value;
            }
        }

        [global::System.Configuration.SettingsProvider(typeof(RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.UserScopedSetting()]
        public bool OpenDownloadedFile
        {
            get
            {
                return ((bool)(this["OpenDownloadedFile"]));
            }
            set
            {
                this["OpenDownloadedFile"] = value;
            }
        }

        [global::System.Configuration.SettingsProvider(typeof(RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.UserScopedSetting()]
        public bool OverwriteNewMacro
        {
            get
            {
                return ((bool)(this["OverwriteNewMacro"]));
            }
            set
            {
                this["OverwriteNewMacro"] = value;
            }
        }

        [global::System.Configuration.SettingsProvider(typeof(RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Configuration.UserScopedSetting()]
        public int PlaybackDelay
        {
            get
            {
                return ((int)(this["PlaybackDelay"]));
            }
            set
            {
                this["PlaybackDelay"] = value;
            }
        }

        [global::System.Configuration.SettingsProvider(typeof(RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.UserScopedSetting()]
        public bool Profiler
        {
            get
            {
                return ((bool)(this["Profiler"]));
            }
            set
            {
                this["Profiler"] = value;
            }
        }

        [global::System.Configuration.SettingsProvider(typeof(RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.UserScopedSetting()]
        public string Split
        {
            get
            {
                return ((string)(this["Split"]));
            }
            set
            {
                this["Split"] = value;
            }
        }

        [global::System.Configuration.SettingsProvider(typeof(RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        [global::System.Configuration.UserScopedSetting()]
        public decimal TimeoutPage
        {
            get
            {
                return ((decimal)(this["TimeoutPage"]));
            }
            set
            {
                this["TimeoutPage"] = value;
            }
        }

        [global::System.Configuration.SettingsProvider(typeof(RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.UserScopedSetting()]
        public bool UseExtEditor
        {
            get
            {
                return ((bool)(this["UseExtEditor"]));
            }
            set
            {
                this["UseExtEditor"] = value;
            }
        }

        [global::System.Configuration.SettingsProvider(typeof(RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.UserScopedSetting()]
        public bool UseRegionalSettings
        {
            get
            {
                return ((bool)(this["UseRegionalSettings"]));
            }
            set
            {
                this["UseRegionalSettings"] = value;
            }
        }

        [global::System.Configuration.SettingsProvider(typeof(RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.UserScopedSetting()]
        public bool StealthMode
        {
            get
            {
                return ((bool)(this["StealthMode"]));
            }
            set
            {
                this["StealthMode"] = value;
            }
        }
    }
}
