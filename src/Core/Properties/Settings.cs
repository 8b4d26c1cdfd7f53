/*
 * Generated application settings class that exposes one read-only, application-scoped boolean,
 * which defaults to False when configuration does not set it. Default returns one shared instance
 * wrapped by ApplicationSettingsBase.Synchronized, so access to it is synchronized.
 */
using System.Resources;
using System.Configuration;

namespace Core.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "8.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public Settings()
        {
        }

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool Intuit_Spc_Oip_Messaging_Client_Perf_EnableObservation
        {
            get
            {
                // The indexer returns object, so this cast requires the stored setting to be a
                // bool.
                return ((bool)(this["Intuit_Spc_Oip_Messaging_Client_Perf_EnableObservation"]));
            }
        }
    }
}
