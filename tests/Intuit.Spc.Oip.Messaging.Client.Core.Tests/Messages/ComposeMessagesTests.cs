/*
 * Tests message composition. BundleImpl pairs messages with delivery directives, checks them in
 * AssertIsSubmittable, which names the faulty parameter, and tags messages with its bundle id.
 * MessageImpl builds ids from a random part and a static counter. PayloadImpl builds the bytes for
 * the checksum from its properties and content. Directives reads BundleImpl's private map by
 * reflection, so the test can break a message-directives pairing that Add never breaks.
 */
using System.Linq;
using System.Reflection;
using System.Text;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Oip.Messaging.Client.Core;
using Intuit.Spc.Oip.Messaging.Client.Externalapi;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Types;
using Xunit;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Tests.Messages
{
   public class ComposeMessagesTests
   {
      /// <summary>
      /// Subclassing lets the test read and set the static id counter, so it can pin ids and
      /// restore the counter afterwards.
      /// </summary>
      private class Counter : MessageImpl
      {
         public static int Value { get { return MESSAGE_ID_CURRENT_COUNTER; } set { MESSAGE_ID_CURRENT_COUNTER = value; } }
      }

      private static SendableMessageImpl NewMessage()
      {
         // A minimal payload that passes the submittable checks.
         PayloadImpl payload = new PayloadImpl();
         payload.ContentType = "text/xml";
         payload.PayloadBytes = Encoding.UTF8.GetBytes("<a/>");
         return new SendableMessageImpl(payload);
      }

      // Add keeps a message and its directives together, so only the private map can lose them.
      private static SpcfMap<string, IDeliveryDirectives> Directives(BundleImpl bundle)
      {
         // Looked up by field name, so renaming mDirectivesMap breaks these tests.
         FieldInfo field = typeof(BundleImpl).GetField("mDirectivesMap", BindingFlags.NonPublic | BindingFlags.Instance);
         return (SpcfMap<string, IDeliveryDirectives>)field.GetValue(bundle);
      }

      [Fact]
      public void Bundle_OfTwoMessages_IsSubmittableAndTagsMessagesWithIdAndDirectives()
      {
         BundleImpl bundle = new BundleImpl();
         // An empty bundle has no first id and an empty string form.
         Assert.Null(bundle.FirstMessageId);
         Assert.Equal("", bundle.ToString());
         SendableMessageImpl first = NewMessage(), second = NewMessage();
         DeliveryDirectivesImpl high = new DeliveryDirectivesImpl();
         high.Priority = PriorityEnum.HIGH;
         bundle.Add(first, high);
         bundle.Add(second, new DeliveryDirectivesImpl());
         // Adding with null directives or a null message is ignored, which leaves Size at 2.
         bundle.Add(NewMessage(), null);
         bundle.Add(null, high);

         bundle.AssertIsSubmittable();
         bundle.TagMessagesWithBundleId();
         bundle.UpdateMessagesWithDirectives();

         Assert.Equal(2, bundle.Size);
         Assert.Equal(bundle.BundleId, first.BundleId);
         Assert.Equal(bundle.BundleId, second.BundleId);
         Assert.Same(high, first.DeliveryDirectives);
         // Default directives carry AVERAGE priority.
         Assert.Equal(PriorityEnum.AVERAGE, second.DeliveryDirectives.Priority);
         string[] ids = bundle.MessageList.Select(m => m.MessageId).ToArray();
         // Compared after sorting because MessageList order is not asserted against the order of
         // adding.
         Assert.Equal(new[] { first.MessageId, second.MessageId }.OrderBy(s => s), ids.OrderBy(s => s));
         Assert.Equal(ids[0], bundle.FirstMessageId);
         // ToString joins the ids with ", " in MessageList order.
         Assert.Equal(ids[0] + ", " + ids[1], bundle.ToString());
      }

      [Fact]
      public void MessageImpl_Id_Is32GeneratedCharactersDashAndCounterPaddedTo8Digits()
      {
         // The counter is static and shared, so it is saved here and restored in finally.
         int saved = Counter.Value;
         try
         {
            // An id takes the current counter value and then increments it. With 42, the first id
            // ends in -00000042 and the next in -00000043, zero-padded to 8 digits.
            Counter.Value = 42;
            string a = new SendableMessageImpl().MessageId;
            string b = new MessageImpl().MessageId;
            Assert.Matches("^[0-9a-zA-Z]{32}-00000042$", a);
            Assert.Matches("^[0-9a-zA-Z]{32}-00000043$", b);
            // The 32-character random parts differ between the two messages.
            Assert.NotEqual(a.Substring(0, 32), b.Substring(0, 32));
         }
         finally
         {
            Counter.Value = saved;
         }
      }

      [Fact]
      public void Payload_BytesForChecksumCalc_JoinsPropertiesInSortedKeyOrderThenContent()
      {
         // ContentType is stored as the property "content-type". Setting "gone" to null removes
         // it.
         PayloadImpl payload = new PayloadImpl();
         payload.SetProperty("b", "2");
         payload.ContentType = "text/xml";
         payload.SetProperty("gone", "x");
         payload.SetProperty("a", "1");
         payload.SetProperty("gone", null);
         payload.PayloadBytes = new byte[] { 7, 8 };

         // Each key is followed by its value, with keys in sorted order (a, b, content-type), no
         // separators and UTF-8 encoding. The payload bytes come after.
         byte[] properties = Encoding.UTF8.GetBytes("a1b2content-typetext/xml");
         Assert.Equal(properties.Concat(new byte[] { 7, 8 }), payload.BytesForChecksumCalc);
         // With no payload bytes, only the property bytes remain.
         payload.PayloadBytes = null;
         Assert.Equal(properties, payload.BytesForChecksumCalc);
      }

      [Fact]
      public void Bundle_AssertIsSubmittable_AllowsPayloadOfExactly1MiBCountingUtf8Bytes()
      {
         PayloadImpl payload = new PayloadImpl();
         // Key "k" is 1 UTF-8 byte and "é" is 2, so the properties add 3 bytes. MAX - 3 payload
         // bytes therefore total exactly MAX.
         payload.SetProperty("k", "\u00e9");
         payload.PayloadBytes = new byte[PayloadImpl.MAX_PAYLOAD_SIZE_BYTES - 3];
         BundleImpl bundle = new BundleImpl();
         bundle.Add(new SendableMessageImpl(payload), new DeliveryDirectivesImpl());
         bundle.AssertIsSubmittable();

         // MAX - 2 bytes brings the total to MAX + 1, one past the limit.
         payload.PayloadBytes = new byte[PayloadImpl.MAX_PAYLOAD_SIZE_BYTES - 2];
         InvalidParameterException e = Assert.Throws<InvalidParameterException>(() => bundle.AssertIsSubmittable());
         Assert.Equal("IPayload.MaxSize", e.ParameterName);
      }

      [Theory]
      [InlineData("noMessages", "Bundle.MessageList")]
      [InlineData("noDirectives", "Bundle.DeliveryDirectives")]
      [InlineData("messageWithoutDirectives", "Bundle.DeliveryDirectives.$id")]
      [InlineData("badId", "ISendableMessage.messageId")]
      [InlineData("noPayload", "ISendableMessage.Payload")]
      [InlineData("badKey", "IPayload.Property.bad key")]
      [InlineData("badValue", "IPayload.Property.k")]
      [InlineData("priorityNone", "IDeliveryDirectives.Priority")]
      public void Bundle_AssertIsSubmittable_RefusesFaultNamingTheParameter(string fault, string parameter)
      {
         BundleImpl bundle = new BundleImpl();
         SendableMessageImpl message = NewMessage();
         PayloadImpl payload = (PayloadImpl)message.Payload;
         DeliveryDirectivesImpl directives = new DeliveryDirectivesImpl();
         switch (fault)
         {
            case "badId": message.MessageId = "bad id"; break;
            case "noPayload": message.SetPayload(null, null); break;
            case "badKey": payload.SetProperty("bad key", "v"); break;
            case "badValue": payload.SetProperty("k", "line\nbreak"); break;
            case "priorityNone": directives.Priority = PriorityEnum.NONE; break;
            // A second valid message with directives is added, so only the faulty message's own
            // directives entry goes missing.
            case "messageWithoutDirectives": bundle.Add(NewMessage(), new DeliveryDirectivesImpl()); break;
         }
         // For "noMessages" the bundle stays empty.
         if (fault != "noMessages")
         {
            bundle.Add(message, directives);
         }
         // Both "Directives" cases remove the message's entry from the private map. "noDirectives"
         // empties the map. "messageWithoutDirectives" leaves the other message's entry, so the
         // error names this message's id.
         if (fault.EndsWith("Directives"))
         {
            Directives(bundle).Remove(message.MessageId);
         }

         InvalidParameterException e = Assert.Throws<InvalidParameterException>(() => bundle.AssertIsSubmittable());
         // $id in the expected name stands for the faulty message's id.
         Assert.Equal(parameter.Replace("$id", message.MessageId), e.ParameterName);
      }
   }
}
