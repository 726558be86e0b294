/*
 * Typed, read-only access to this library's application-scoped settings, of which the licence web
 * service address is the only one.
 */
namespace ReplayManagerCommon.Properties
{
    /// <summary>
    /// Application settings of this library, overridable in the program's .config under
    /// applicationSettings/ReplayManagerCommon.Properties.Settings.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that settings access is thread-safe; the one instance
        /// is created when the class is first used.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("https://web1.licensing.example/LicenseService/License.asmx")]
        public string ReplayManagerCommon_LicenseService_LicenseService
        {
            // The indexer yields the .config value or, when none is given, the
            // DefaultSettingValue; being application-scoped, it has no setter.
            get { return ((string)(this["ReplayManagerCommon_LicenseService_LicenseService"])); }
        }
    }
}
