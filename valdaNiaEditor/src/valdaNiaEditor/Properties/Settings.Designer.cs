namespace valdaNiaEditor.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public Settings() {
        }
        
        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e) {
        }
        
        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e) {
        }
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(valdaNiaEditor.RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        public global::System.Windows.Forms.FormWindowState EditorFormState {
            get {
                return ((global::System.Windows.Forms.FormWindowState)(this["EditorFormState"]));
            }
            set {
                this["EditorFormState"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(valdaNiaEditor.RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0, 600, 600")]
        public global::System.Drawing.Rectangle EditorFormBounds {
            get {
                return ((global::System.Drawing.Rectangle)(this["EditorFormBounds"]));
            }
            set {
                this["EditorFormBounds"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(valdaNiaEditor.RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("Courier New, 10pt")]
        public global::System.Drawing.Font Font {
            get {
                return ((global::System.Drawing.Font)(this["Font"]));
            }
            set {
                this["Font"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(valdaNiaEditor.RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("4")]
        public int TabWidth {
            get {
                return ((int)(this["TabWidth"]));
            }
            set {
                this["TabWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(valdaNiaEditor.RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowSpaces {
            get {
                return ((bool)(this["ShowSpaces"]));
            }
            set {
                this["ShowSpaces"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(valdaNiaEditor.RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool LineNumbers {
            get {
                return ((bool)(this["LineNumbers"]));
            }
            set {
                this["LineNumbers"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(valdaNiaEditor.RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowNewLine {
            get {
                return ((bool)(this["ShowNewLine"]));
            }
            set {
                this["ShowNewLine"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(valdaNiaEditor.RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool HighlightMatchingBrackets {
            get {
                return ((bool)(this["HighlightMatchingBrackets"]));
            }
            set {
                this["HighlightMatchingBrackets"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(valdaNiaEditor.RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool HighlightCurrentRow {
            get {
                return ((bool)(this["HighlightCurrentRow"]));
            }
            set {
                this["HighlightCurrentRow"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(valdaNiaEditor.RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowVerticalRuler {
            get {
                return ((bool)(this["ShowVerticalRuler"]));
            }
            set {
                this["ShowVerticalRuler"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(valdaNiaEditor.RegistrySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("default")]
        public string EditorTheme {
            get {
                return ((string)(this["EditorTheme"]));
            }
            set {
                this["EditorTheme"] = value;
            }
        }
    }
}
