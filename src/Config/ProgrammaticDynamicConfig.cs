/*
 * Keeps configuration values in an in-memory map that callers fill through SetConfigValue, so no
 * external source is read. Whichever of the three methods runs first creates the map. Reload only
 * makes sure the map exists and does not clear values already set.
 */
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Primary.Logging;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Config
{

    public class ProgrammaticDynamicConfig : DynamicConfig
    {

        protected SpcfMap<string, string> mMap;

        private static SpcfLogger logger = SpcfLogManager.GetLogger(typeof(ProgrammaticDynamicConfig));

        public ProgrammaticDynamicConfig()
        {
        }

        public override string GetConfigValue(string key)
        {
            if (mMap == null)
            {
                mMap = SpcfHashMap<object, object>.CreateInstance<string, string>();
            }

            return mMap.GetItem(key);

        }

        public override void Reload()
        {
            if (mMap == null)
            {
                mMap = SpcfHashMap<object, object>.CreateInstance<string, string>();
            }

        }

        public virtual void SetConfigValue(string key, string configValue)
        {
            if (mMap == null)
            {
                mMap = SpcfHashMap<object, object>.CreateInstance<string, string>();
            }
            mMap.Add(key, configValue);
        }
    }
}
