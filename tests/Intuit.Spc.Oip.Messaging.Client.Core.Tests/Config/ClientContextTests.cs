/*
 * Tests the client context validator and the persistence round trip of a client context. A
 * SimpleClientContext holds entries of key, value and value type; the validator checks all three
 * and reads the IncludeStage entry, a comma-separated list of stage numbers, into a set through
 * ValidateStagesValue. Every failing case expects exactly one error, and a rejected stage list
 * also leaves that set empty.
 */
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Oip.Messaging.Client.Core.Persistence;
using Intuit.Spc.Oip.Messaging.Client.Core.Validate;
using Intuit.Spc.Oip.Messaging.Client.Externalapi;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Impl;
using Xunit;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Tests.Config
{
   public class ClientContextTests
   {
      /// <summary>
      /// Every context built here starts with a valid locale entry, so any error comes from the
      /// single entry the test adds.
      /// </summary>
      private static ClientContextValidator ValidatorFor(string key, string value, string valueType)
      {
         SimpleClientContext cc = new SimpleClientContext();
         cc.Set("locale", "en_US", "string");
         cc.Set(key, value, valueType);
         return new ClientContextValidator { ClientContext = cc };
      }

      [Fact]
      public void ValidContext_PassesAndComesBackFromPersistence()
      {
         SimpleClientContext cc = new SimpleClientContext();
         cc.Set("locale", "en_US", "string");
         cc.Set("retries", "3", "int");
         // -1 and 10 are accepted here, while the range tests below reject -2 and 11, so these are
         // the ends of the allowed range.
         cc.Set("IncludeStage", "-1,3,10", "string");
         ClientContextValidator validator = new ClientContextValidator();
         validator.ClientContext = cc;

         Assert.True(validator.Validate());
         SpcfSet<int> stages = validator.ValidateStagesValue();
         Assert.True(stages.Contains(-1) && stages.Contains(3) && stages.Contains(10));
         Assert.Equal(3, stages.Size);

         // The persistence object takes the context and hands one back through ClientContext; the
         // checks show that all three keys, their values and a value type come back unchanged.
         IClientContext restored = new ClientContextPersistence(cc).ClientContext;
         Assert.Equal(3, restored.KeyList().Size);
         Assert.Equal("en_US", restored.Get("locale"));
         Assert.Equal("3", restored.Get("retries"));
         Assert.Equal("-1,3,10", restored.Get("IncludeStage"));
         Assert.Equal("string", restored.GetValueType("locale"));
      }

      /// <summary>
      /// Each row breaks one rule: a space in the key, a newline in the value, or a value type that
      /// is not accepted (int and string pass in this file, long does not). The message is compared
      /// whole, raw newline included.
      /// </summary>
      [Theory]
      [InlineData("bad key", "v", "string", "IClientContext key (bad key) is not of type OIP Name.")]
      [InlineData("k", "line\nbreak", "string", "IClientContext value (line\nbreak) for key (k) is not of type OIP Description.")]
      [InlineData("k", "1", "long", "IClientContext valType (long) for key k is not supported.")]
      public void Validate_RejectsBadKeyValueOrValueType(string key, string value, string valueType, string expected)
      {
         ClientContextValidator v = ValidatorFor(key, value, valueType);
         Assert.False(v.Validate());
         Assert.Equal(1, v.ErrorsList.Size);
         Assert.Equal(expected, v.ErrorsList.GetItem(0));
      }

      /// <summary>
      /// A stage above the range (11), one below it (-2), a repeated stage (2,2) and a non-number
      /// (1,x) each give one error that quotes the whole value.
      /// </summary>
      [Theory]
      [InlineData("11")]
      [InlineData("-2")]
      [InlineData("2,2")]
      [InlineData("1,x")]
      public void Validate_RejectsIncludeStageOutOfRangeRepeatedOrMalformed(string stages)
      {
         ClientContextValidator v = ValidatorFor("IncludeStage", stages, "string");
         Assert.False(v.Validate());
         Assert.Equal(1, v.ErrorsList.Size);
         Assert.Contains("Value " + stages + " is not of form 'x,y,z'", (string)v.ErrorsList.GetItem(0));
         // A rejected list yields an empty set rather than a partial one, so "1,x" does not give
         // {1}.
         Assert.Equal(0, v.ValidateStagesValue().Size);
      }

      [Fact]
      public void Validate_AcceptsNoContextOrNoStagesAndForgetsEarlierErrors()
      {
         // Without any client context, validation passes and there are no stages.
         ClientContextValidator v = new ClientContextValidator();
         Assert.True(v.Validate());
         Assert.Equal(0, v.ValidateStagesValue().Size);

         SimpleClientContext cc = new SimpleClientContext();
         cc.Set("bad key", "v", "string");
         v.ClientContext = cc;
         Assert.False(v.Validate());
         cc = new SimpleClientContext();
         // A blank IncludeStage counts as no stages rather than as a malformed list.
         cc.Set("IncludeStage", " ", "string");
         v.ClientContext = cc;
         // This returns true with no ClearErrorsList call, so unlike the configuration validator
         // this one does not carry the earlier key error over.
         Assert.True(v.Validate());
         Assert.Equal(0, v.ValidateStagesValue().Size);
      }
   }
}
