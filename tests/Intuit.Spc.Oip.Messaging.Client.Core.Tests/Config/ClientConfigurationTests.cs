/*
 * Tests the configuration validator and the internal configuration it feeds. Each test starts from
 * ValidConfig, a set of eight keys that passes validation, then overwrites keys and checks what
 * Validate returns, the count and text of ErrorsList, and the InvalidParameterException from
 * GenerateIPEIfNecessary. The validator keeps its errors from one Validate call to the next, so a
 * test that validates twice calls ClearErrorsList in between when it expects a clean result. One
 * test also copies the valid keys through PopulateFromSpcfConfiguration and
 * GenerateISpcfConfiguration and checks them and the ToString text.
 */
using Intuit.Spc.Foundations.Primary.Config;
using Intuit.Spc.Oip.Messaging.Client.Core.Validate;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception;
using Xunit;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Tests.Config
{
   public class ClientConfigurationTests
   {
      /// <summary>
      /// A baseline that passes validation, as the first test asserts; the 6-character customer id
      /// cust01 is what the 200-character length test below counts against.
      /// </summary>
      private static SpcfInMemoryConfiguration ValidConfig()
      {
         SpcfInMemoryConfiguration c = new SpcfInMemoryConfiguration();
         c.SetString("CustomerId", "cust01");
         c.SetString("OipServerHost", "oip.example.test");
         c.SetString("TargetDomain", "qbo");
         c.SetString("PersistencePath", "/var/oip");
         c.SetInteger("TimeoutMillis", 5000);
         c.SetBoolean("StubServerCalls", false);
         c.SetBoolean("RequireSecureComm", false);
         c.SetInteger("AsyncThreadDelay", 7);
         return c;
      }

      /// <summary>
      /// The validator reads the configuration object it is given, so later SetString calls on c
      /// are seen by the same validator, which the length test relies on.
      /// </summary>
      private static ConfigurationValidator Validator(SpcfInMemoryConfiguration c) => new ConfigurationValidator { Config = c };

      /// <summary>
      /// Joins all messages with newlines so a failed assertion shows every error and
      /// Assert.Contains can search the whole list at once.
      /// </summary>
      private static string Errors(ConfigurationValidator v) => string.Join("\n", v.ErrorsList);

      [Fact]
      public void ValidatedConfiguration_PopulatesAndRegeneratesEveryKey()
      {
         SpcfInMemoryConfiguration source = ValidConfig();
         ConfigurationValidator validator = Validator(source);
         Assert.True(validator.Validate(), Errors(validator));

         // The typed values are copied out of the source, and the configuration generated from
         // them is compared with the source key by key below.
         InternalOIPConfiguration config = new InternalOIPConfiguration();
         config.PopulateFromSpcfConfiguration(source);
         ISpcfImmutableConfiguration generated = config.GenerateISpcfConfiguration();

         foreach (string key in new[] { "CustomerId", "OipServerHost", "TargetDomain", "PersistencePath" })
            Assert.Equal(source.GetString(key), generated.GetString(key));
         // Integers and booleans are read back through the typed getters, so the generated
         // configuration must hold text those getters can parse.
         Assert.Equal(5000, generated.GetInteger("TimeoutMillis"));
         Assert.Equal(7, generated.GetInteger("AsyncThreadDelay"));
         Assert.False(generated.GetBoolean("StubServerCalls"));
         Assert.False(generated.GetBoolean("RequireSecureComm"));
         // The expected text lists each key in upper snake case in a fixed order, writes booleans
         // as False, and ends with a comma and space after the last entry.
         Assert.Equal("CUSTOMER_ID=cust01, OIP_SERVER_HOST=oip.example.test, TARGET_DOMAIN=qbo, "
            + "PERSISTENCE_PATH=/var/oip, TIMEOUT_MILLIS=5000, STUB_SERVER_CALLS=False, "
            + "REQUIRE_SECURE_COMM=False, ASYNC_THREAD_DELAY=7, ", config.ToString());
      }

      /// <summary>
      /// A blank customer id gives two errors and every other row one; the expected text only has
      /// to appear somewhere in the joined list, so some rows give just the tail of a message. Both
      /// 9-character values exceed the 8-character limit.
      /// </summary>
      [Theory]
      [InlineData("CustomerId", " ", 2, "Config.CustomerId: Value is not of type OIP Name.")]
      [InlineData("CustomerId", "customer9", 1, "CustomerId value is max 8 chars.")]
      [InlineData("OipServerHost", "", 1, "Config.OipServerHost: Value is empty.")]
      [InlineData("OipServerHost", "https://oip.test", 1, "Value cannot start with 'http[s]://'")]
      [InlineData("TargetDomain", "q/b", 1, "Target domain value not of OIP type name.")]
      [InlineData("TargetDomain", "domain123", 1, "Target domain value is max 8 chars.")]
      [InlineData("PersistencePath", " ", 1, "Config.PersistencePath: No value specified.")]
      [InlineData("TimeoutMillis", "soon", 1, "Config.TimeoutMillis does not map to a valid value.")]
      [InlineData("RequireSecureComm", "maybe", 1, "Config.RequireSecureComm does not map to a valid value.")]
      public void Validate_ReportsEachBrokenRule(string key, string value, int errorCount, string expected)
      {
         SpcfInMemoryConfiguration c = ValidConfig();
         // SetString stores raw text, so text that is not a number or a boolean can replace a
         // value the baseline set with SetInteger or SetBoolean.
         c.SetString(key, value);
         ConfigurationValidator validator = Validator(c);

         Assert.False(validator.Validate());
         Assert.Equal(errorCount, validator.ErrorsList.Size);
         Assert.Contains(expected, Errors(validator));
      }

      [Fact]
      public void Validate_LimitsPathPlusValidCustomerIdTo200Chars()
      {
         SpcfInMemoryConfiguration c = ValidConfig();
         // 194 path characters plus the 6 characters of cust01 make 200, the largest combined
         // length that still validates.
         c.SetString("PersistencePath", new string('p', 194));
         ConfigurationValidator validator = Validator(c);
         Assert.True(validator.Validate(), Errors(validator));

         // One more character makes 201, the figure the error message reports.
         c.SetString("PersistencePath", new string('p', 195));
         Assert.False(validator.Validate());
         Assert.Contains("Your config is: 201.", Errors(validator));

         // an over-long customer id counts 0 in the combined length
         c.SetString("CustomerId", "customer9");
         // Clearing the 201 error first lets the count of 1 show that only the customer id length
         // error remains, since 195 plus 0 stays within 200.
         validator.ClearErrorsList();
         Assert.False(validator.Validate());
         Assert.Equal(1, validator.ErrorsList.Size);
      }

      [Fact]
      public void Validate_MissingHostOrConfigStopsRemainingChecks()
      {
         // Only the customer id is set; the exact joined text shows that after the two host errors
         // no later key, such as the domain, path or timeout, is reported.
         SpcfInMemoryConfiguration c = new SpcfInMemoryConfiguration();
         c.SetString("CustomerId", "cust01");
         ConfigurationValidator validator = Validator(c);
         Assert.False(validator.Validate());
         Assert.Equal("Config.OipServerHost: Value is empty.\n"
            + "Config value for entry OipServerHost is missing or malformed.", Errors(validator));

         // With no Config at all, only the first entry, CustomerId, is reported.
         ConfigurationValidator noConfig = new ConfigurationValidator();
         Assert.False(noConfig.Validate());
         Assert.Equal("Config value for entry CustomerId is missing or malformed.", Errors(noConfig));
      }

      [Fact]
      public void GenerateIPEIfNecessary_ListsEveryErrorUntilCleared()
      {
         SpcfInMemoryConfiguration c = ValidConfig();
         // Two independent faults, so the message must number both, [0] and [1], in the order the
         // checks reported them.
         c.SetString("TargetDomain", "domain123");
         c.SetString("TimeoutMillis", "x");
         ConfigurationValidator validator = Validator(c);
         validator.Validate();

         // The message names the given object, counts the errors and lists each one with its index
         // in brackets.
         InvalidParameterException e = Assert.Throws<InvalidParameterException>(() => validator.GenerateIPEIfNecessary("Config"));
         Assert.StartsWith("The Config object has 2 formatting errors. [0] Config.TargetDomain: "
            + "Target domain value is max 8 chars. [1] Config.TimeoutMillis", e.Message);

         // earlier errors stay until the list is cleared
         validator.Config = ValidConfig();
         // The new configuration is valid, yet the result is false, so Validate reports on the
         // whole list and not only on this run.
         Assert.False(validator.Validate());
         validator.ClearErrorsList();
         Assert.True(validator.Validate());
         // With the list empty this call must not throw; the test fails if it does.
         validator.GenerateIPEIfNecessary("Config");
      }
   }
}
