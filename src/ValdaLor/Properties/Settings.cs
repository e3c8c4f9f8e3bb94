/*
 * Exposes three application-scoped connection strings, each read by key from the settings store
 * and defaulting to an empty string. They have no setters, so the values can change only in
 * configuration.
 */
namespace ValdaLor.Properties
{
    /// <summary>
    /// class_Share の接続文字列。既定は空 (未設定)。値は ValdaLor.dll.config
    /// (applicationSettings/ValdaLor.Properties.Settings) に書き、class_Share がそこから読む。
    /// </summary>
    internal sealed partial class Settings
    {
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Cloud_JalleLio_ConnectionString
        {
            get
            {
                // The key must match the property name exactly for the indexer to find the
                // setting. If configuration holds no value, the cast yields the "" default.
                return ((string)(this["Cloud_JalleLio_ConnectionString"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Local_JalleLio_ConnectionString
        {
            get
            {
                return ((string)(this["Local_JalleLio_ConnectionString"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Local_LMIS_ConnectionString
        {
            get
            {
                return ((string)(this["Local_LMIS_ConnectionString"]));
            }
        }
    }
}
