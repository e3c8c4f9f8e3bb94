/*
 * Holds the read-only application settings of GalveVia. One synchronized instance is exposed
 * through Default, and each property returns the value stored under its own name, cast to bool or
 * string. When the config file has no value for a name, the DefaultSettingValue attribute on that
 * property supplies it, so every flag starts as False and the APP_ strings start from their
 * attribute text.
 */
namespace GalveVia.GalveVia_Settings {
    
    
    /// <summary>
    /// GalveVia の既定の設定値。GalveVia.Standard が Default[名前] で既定値として読み、
    /// 実行フォルダの GalveVia.dll.config に同じ名前の値があればそちらを使う。
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed partial class Standard : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized wraps the instance so that reads from several threads pass through one
        /// lock. The wrapper is created once, when the class is first used.
        /// </summary>
        private static Standard defaultInstance = ((Standard)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Standard())));
        
        /// <summary>
        /// Every caller shares this same instance, so values loaded once are seen everywhere.
        /// </summary>
        public static Standard Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// Application-scoped settings have only a getter here, so they can be changed in the
        /// config file but not at run time.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool bol_Debug {
            get {
                // The indexer returns object, which the settings base loads once and then caches;
                // the cast unboxes it to bool.
                return ((bool)(this["bol_Debug"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool bol_ArgsCheck_Console {
            get {
                // Like every setting here, this is read lazily: the config values are loaded on
                // the first property access, not when Default is created.
                return ((bool)(this["bol_ArgsCheck_Console"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool bol_SQL_Console {
            get {
                return ((bool)(this["bol_SQL_Console"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool bol_FunctionWatch {
            get {
                return ((bool)(this["bol_FunctionWatch"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool bol_TraceAssert {
            get {
                return ((bool)(this["bol_TraceAssert"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool bol_Console_Visible {
            get {
                return ((bool)(this["bol_Console_Visible"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool bol_Console_Save {
            get {
                return ((bool)(this["bol_Console_Save"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("GalveVia")]
        public string APP_Name {
            // The key passed to the indexer must match the property name exactly; a name that is
            // not a defined setting throws SettingsPropertyNotFoundException.
            get {
                return ((string)(this["APP_Name"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("GalveVia")]
        public string APP_Title {
            // APP_Title has the same default text as APP_Name, but the two are separate keys and
            // can be set differently in the config.
            get {
                return ((string)(this["APP_Title"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1.0.0.0")]
        public string APP_Version {
            get {
                return ((string)(this["APP_Version"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string APP_Copyright {
            get {
                return ((string)(this["APP_Copyright"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("GalveVia")]
        public string APP_Description {
            get {
                return ((string)(this["APP_Description"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string APP_Company {
            get {
                return ((string)(this["APP_Company"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string FLDM_SaveDir {
            get {
                // The folder path is returned as written in the config; nothing here checks that
                // the folder exists.
                return ((string)(this["FLDM_SaveDir"]));
            }
        }
    }
}
