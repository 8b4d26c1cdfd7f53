using System.Configuration;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Config
{

    /// <summary>
    /// Config values read from the application's appSettings; Reload refreshes that section so an
    /// edited config file is read on the next call.
    /// </summary>
    public class DynamicConfigSpecific : DynamicConfig
    {

        public DynamicConfigSpecific()
        {
        }

        public override string GetConfigValue(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        public override void Reload()
        {
            ConfigurationManager.RefreshSection("appSettings");
        }
    }
}
