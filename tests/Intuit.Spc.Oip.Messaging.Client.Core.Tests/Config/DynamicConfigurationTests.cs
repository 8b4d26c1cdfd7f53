/*
 * Tests how DynamicConfig.Instance() picks its source. InjectDynamicConfig hands the injected
 * object out for a set number of calls, then Instance() falls back to a DynamicConfigSpecific that
 * reads the executable's config file. That file must hold DynamicConfigTestKey with the value
 * "from-app-config". The injection and the config file are process-wide state. So the first test
 * clears the injection in finally, and the second test restores the file text and reloads.
 */
using System.Configuration;
using System.IO;
using Intuit.Spc.Oip.Messaging.Client.Core.Config;
using Xunit;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Tests.Config
{
   public class DynamicConfigurationTests
   {
      [Fact]
      public void Instance_HandsOutInjectedConfigForNCallsThenReadsAppSettings()
      {
         ProgrammaticDynamicConfig injected = new ProgrammaticDynamicConfig();
         injected.SetConfigValue("DynamicConfigTestKey", "injected");
         try
         {
            // A count of 2 covers exactly the calls on the next two lines. The third call gets the
            // file-backed config.
            DynamicConfig.InjectDynamicConfig(injected, 2);
            Assert.Equal("injected", DynamicConfig.Instance().GetConfigValue("DynamicConfigTestKey"));
            Assert.Same(injected, DynamicConfig.Instance());
            DynamicConfig third = DynamicConfig.Instance();
            Assert.IsType<DynamicConfigSpecific>(third);
            Assert.Equal("from-app-config", third.GetConfigValue("DynamicConfigTestKey"));

            // With a count of 0 the injected config is never handed out, not even on the first
            // call.
            DynamicConfig.InjectDynamicConfig(injected, 0);
            Assert.IsType<DynamicConfigSpecific>(DynamicConfig.Instance());
         }
         finally
         {
            // Resets the static injection so later tests read the file-backed config.
            DynamicConfig.InjectDynamicConfig(null, 0);
         }
      }

      [Fact]
      public void DynamicConfigSpecific_Reload_ReadsChangedConfigFile()
      {
         // This is the file holding DynamicConfigTestKey, which the test rewrites in place.
         string path = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).FilePath;
         string original = File.ReadAllText(path);
         DynamicConfig config = DynamicConfig.Instance();
         try
         {
            Assert.Equal("from-app-config", config.GetConfigValue("DynamicConfigTestKey"));
            // Only the quoted value is replaced, so the rest of the config file stays valid for
            // Reload.
            File.WriteAllText(path, original.Replace("\"from-app-config\"", "\"changed-in-file\""));
            config.Reload();
            // The value is read through a fresh Instance() call. This shows the Reload on the
            // earlier captured instance is seen through the static accessor.
            Assert.Equal("changed-in-file", DynamicConfig.Instance().GetConfigValue("DynamicConfigTestKey"));
         }
         finally
         {
            // Restoring the text before Reload, inside finally, means a failed assertion still
            // leaves the original file and values in place.
            File.WriteAllText(path, original);
            config.Reload();
         }
         Assert.Equal("from-app-config", config.GetConfigValue("DynamicConfigTestKey"));
      }

      [Fact]
      public void ProgrammaticDynamicConfig_ReplacesValuesAndKeepsThemOnReload()
      {
         ProgrammaticDynamicConfig config = new ProgrammaticDynamicConfig();
         // An unset key reads as null, not as an exception.
         Assert.Null(config.GetConfigValue("k"));
         config.SetConfigValue("k", "one");
         config.SetConfigValue("k", "two");
         // Reload keeps values set in code, so "two" survives it.
         config.Reload();
         Assert.Equal("two", config.GetConfigValue("k"));
      }
   }
}
