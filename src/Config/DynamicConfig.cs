/*
 * Declares an abstract source of string configuration values looked up by key, together with a
 * static factory. Instance hands back an injected config for a limited number of calls. Otherwise
 * it creates a DynamicConfigSpecific instance by class name, using a Java-style package name on
 * the Java platform and the .NET assembly and namespace elsewhere. InjectDynamicConfig sets both
 * the injected config and its remaining count.
 */
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Reflect;
using Intuit.Spc.Foundations.Primary.Logging;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Config
{

    public abstract class DynamicConfig
    {

        private static SpcfLogger logger = SpcfLogManager.GetLogger(typeof(DynamicConfig));

        protected static DynamicConfig sInjectedDynamicConfig = null;
        protected static int sInjectedReturnCount = 0;

        public DynamicConfig()
        {
        }

        public abstract void Reload();

        public abstract string GetConfigValue(string key);

        public static DynamicConfig Instance()
        {
            // Each call that finds a count left uses one of them. Injecting with a count of 2
            // returns the injected config twice, and the third call falls through to creation by
            // name.
            if (sInjectedDynamicConfig != null && sInjectedReturnCount > 0)
            {
                --sInjectedReturnCount;
                return sInjectedDynamicConfig;
            }
            else
            {
                string assemblyName = "";
                string extendedNamespace = "com.intuit.spc.oip.messaging.client.core.config.";
                if (!SpcfSystem.IsJavaPlatform())
                {
                    assemblyName = SpcfClass.CreateAssemblyFullName("Intuit.Spc.Oip.Messaging.Client.Core", typeof(DynamicConfig));
                    extendedNamespace = "Intuit.Spc.Oip.Messaging.Client.Core.Config.";
                }

                DynamicConfig result = null;
                string extendedClassName = extendedNamespace + "DynamicConfigSpecific";

                result = (DynamicConfig)SpcfClass.CreateInstanceFromName(assemblyName, extendedClassName);

                return result;
            }
        }

        public static void InjectDynamicConfig(DynamicConfig config, int returnCount)
        {
            sInjectedDynamicConfig = config;
            sInjectedReturnCount = returnCount;
        }
    }
}
