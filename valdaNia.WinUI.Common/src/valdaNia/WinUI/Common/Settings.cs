namespace valdaNia.WinUI.Common
{
	using valdaNia.Core.Helpers;
	using System.Configuration;

	// This class allows you to handle specific events on the settings class:
	//  The SettingChanging event is raised before a setting's value is changed.
	//  The PropertyChanged event is raised after a setting's value is changed.
	//  The SettingsLoaded event is raised after the setting values are loaded.
	//  The SettingsSaving event is raised before the setting values are saved.

	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.9.0.0")]
	internal sealed class Settings : ApplicationSettingsBase
	{
		public Settings()
		{
			this.SettingChanging += new System.Configuration.SettingChangingEventHandler(SettingChangingEventHandler);
		}

		/// <summary>
		/// Synchronized wraps the single shared instance so that property access goes through one
		/// lock across threads.
		/// </summary>
		private static Settings defaultInstance = ((Settings)(Synchronized(new Settings())));

		/// <summary>
		/// Only goes from false to true, and never resets within this instance's lifetime.
		/// </summary>
		public bool HasLicenseKeyChanged { get; private set; } = false;

		private void SettingChangingEventHandler(object sender, SettingChangingEventArgs e)
		{
			// Raised before the value is stored, so any assignment to LicenseKey sets the flag,
			// even when the new value equals the old one.
			if (e.SettingName == "LicenseKey")
			{
				this.HasLicenseKeyChanged = true;
			}
		}

		private void SettingsSavingEventHandler(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}

		public static Settings Default
		{
			get
			{
				return defaultInstance;
			}
		}

		/// <summary>
		/// Stored through RegistrySettingsProvider per user; the default is an empty string until a
		/// value is saved.
		/// </summary>
		[global::System.Configuration.SettingsProvider(typeof(RegistrySettingsProvider))]
		[global::System.Configuration.SettingsManageabilityAttribute(global::System.Configuration.SettingsManageability.Roaming)]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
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
		[global::System.Configuration.SettingsManageabilityAttribute(global::System.Configuration.SettingsManageability.Roaming)]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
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

		/// <summary>
		/// Defaults to False, so a first run reports no samples installed.
		/// </summary>
		[global::System.Configuration.SettingsProvider(typeof(RegistrySettingsProvider))]
		[global::System.Configuration.SettingsManageabilityAttribute(global::System.Configuration.SettingsManageability.Roaming)]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		[global::System.Configuration.UserScopedSetting()]
		public bool InstalledSamples {
			get {
				return ((bool)(this["InstalledSamples"]));
			}
			set {
				this["InstalledSamples"] = value;
			}
		}

		/// <summary>
		/// Unlike the other settings, this one carries no Roaming manageability attribute.
		/// </summary>
		[global::System.Configuration.SettingsProvider(typeof(RegistrySettingsProvider))]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		[global::System.Configuration.UserScopedSetting()]
		public bool SortMacrosByDate
		{
			get
			{
				return ((bool)(this["SortMacrosByDate"]));
			}
			set
			{
				this["SortMacrosByDate"] = value;
			}
		}

		/// <summary>
		/// Key the Options page keeps for the auto-login macros; empty until the user sets one.
		/// </summary>
		[global::System.Configuration.SettingsProvider(typeof(RegistrySettingsProvider))]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		[global::System.Configuration.UserScopedSetting()]
		public string MacroEncryptionKey
		{
			get
			{
				return ((string)(this["MacroEncryptionKey"]));
			}
			set
			{
				this["MacroEncryptionKey"] = value;
			}
		}
	}
}
