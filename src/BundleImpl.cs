/*
 * Groups sendable messages with their delivery directives under an internal bundle id that is
 * generated at construction. Messages and directives sit in two maps, both keyed by message id.
 * Callers fill the bundle through Add. They can then stamp each message with the bundle id or a
 * PDir id, or copy each message's directives onto the message itself. AssertIsSubmittable checks
 * that the bundle holds messages and directives and validates every pair. Most loops cast each
 * message to SendableMessageImpl, so any other ISendableMessage implementation fails there with a
 * cast exception.
 */
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Primary.Logging;
using Intuit.Spc.Oip.Messaging.Client.Externalapi;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Util;

namespace Intuit.Spc.Oip.Messaging.Client.Core
{
   public class BundleImpl : IBundle
   {
      private string mBundleId;
      private SpcfMap<string, ISendableMessage> mMessageMap;
      private SpcfMap<string, IDeliveryDirectives> mDirectivesMap;
      private static SpcfLogger logger = SpcfLogManager.GetLogger(typeof(BundleImpl));

      public BundleImpl()
      {
         this.mMessageMap = SpcfHashMap<object, object>.CreateInstance<string, ISendableMessage>();
         this.mDirectivesMap = SpcfHashMap<object, object>.CreateInstance<string, IDeliveryDirectives>();
         this.mBundleId = StringUtil.GenerateInternalId();
      }

      public virtual void Add(ISendableMessage message, IDeliveryDirectives directives)
      {
         // A null message or null directives is ignored without error. Otherwise the message and
         // its directives enter their maps together under the same message id.
         if (message != null && directives != null)
         {
            string messageId = message.MessageId;
            this.mMessageMap.Add(messageId, message);
            this.mDirectivesMap.Add(messageId, directives);
         }
      }

      public virtual IDeliveryDirectives GetDirectivesForMessage(ISendableMessage message)
      {
         if (message == null)
         {
            return null;
         }
         else
         {
            string messageId = message.MessageId;
            // The lookup goes by message id only, so another message object with the same id gets
            // the same directives.
            return this.mDirectivesMap.GetItem(messageId);
         }
      }

      public virtual void TagMessagesWithBundleId()
      {
         foreach (ISendableMessage iSendableMessage in this.MessageList)
         {
            SendableMessageImpl sendableMessageImpl = (SendableMessageImpl)iSendableMessage;
            sendableMessageImpl.BundleId = this.BundleId;
         }
      }

      public virtual void TagMessagesWithPDirId(string pDirId)
      {
         foreach (ISendableMessage iSendableMessage in this.MessageList)
         {
            SendableMessageImpl sendableMessageImpl = (SendableMessageImpl)iSendableMessage;
            sendableMessageImpl.TagMessageWithPDirId(pDirId);
         }
      }

      public virtual void UpdateMessagesWithDirectives()
      {
         foreach (ISendableMessage iSendableMessage in this.MessageList)
         {
            SendableMessageImpl sendableMessageImpl = (SendableMessageImpl)iSendableMessage;
            DeliveryDirectivesImpl dirImpl = (DeliveryDirectivesImpl)this.mDirectivesMap.GetItem(sendableMessageImpl.MessageId);
            // A message with no directives stored under its id keeps its current directives object
            // unchanged.
            if (dirImpl != null)
            {
               sendableMessageImpl.DeliveryDirectivesObject = dirImpl;
            }
         }
      }

      /// <summary>
      /// Joins the message ids in the map's iteration order with a comma and a space. For example,
      /// ids m1 and m2 give "m1, m2", and an empty bundle gives an empty string.
      /// </summary>
      public override string ToString()
      {
         string output = "";
         if (this.mMessageMap != null)
         {
            ISpcfIterator<string> it = this.mMessageMap.KeyList.Iterator;

            while (it.HasNext())
            {
               string messageId = it.Next();
               output = output + messageId;
               if (it.HasNext())
               {
                  output = output + ", ";
               }
            }
         }

         return output;
      }

      public virtual void AssertIsSubmittable()
      {
         // Checks run in order: no messages, then no directives, then for each message its own
         // check, the presence of its directives and their check. The first failure throws
         // InvalidParameterException with a field path that names the failing part.
         if (this.MessageList != null && this.MessageList.Size != 0)
         {
            if (this.mDirectivesMap != null && this.mDirectivesMap.ValueList.Size != 0)
            {
               ISpcfIterator<string> it = this.mMessageMap.KeyList.Iterator;

               while (it.HasNext())
               {
                  string messageId = it.Next();
                  SendableMessageImpl sendableMessageImpl = (SendableMessageImpl)this.mMessageMap.GetItem(messageId);
                  sendableMessageImpl.AssertIsSubmittable();
                  DeliveryDirectivesImpl deliveryDirectivesImpl = (DeliveryDirectivesImpl)this.mDirectivesMap.GetItem(messageId);
                  // The field path ends with the message id, so a message m1 with no directives
                  // yields "Bundle.DeliveryDirectives.m1".
                  if (deliveryDirectivesImpl == null)
                  {
                     string err = "No delivery directives were specified for message " + messageId;
                     throw new InvalidParameterException(err, "Bundle.DeliveryDirectives." + messageId);
                  }

                  deliveryDirectivesImpl.AssertIsSubmittable();
               }
            }
            else
            {
               string err = "Bundle cannot be accepted - it contains no delivery directives.";
               throw new InvalidParameterException(err, "Bundle.DeliveryDirectives");
            }
         }
         else
         {
            string err = "Bundle cannot be accepted - it contains no messages.";
            throw new InvalidParameterException(err, "Bundle.MessageList");
         }
      }

      public static BundleImpl GenerateTestInstance()
      {
         return GenerateTestInstance(1);
      }

      /// <summary>
      /// A count of 0 or less gives an empty bundle, which AssertIsSubmittable then rejects for
      /// having no messages.
      /// </summary>
      public static BundleImpl GenerateTestInstance(int count)
      {
         BundleImpl bundle = new BundleImpl();

         for (int i = 0; i < count; ++i)
         {
            SendableMessageImpl message = SendableMessageImpl.GenerateTestInstance();
            DeliveryDirectivesImpl dir = DeliveryDirectivesImpl.GenerateTestInstance();
            bundle.Add(message, dir);
         }

         return bundle;
      }

      public virtual string BundleId
      {
         get { return this.mBundleId; }
      }

      public virtual SpcfCollection<ISendableMessage> MessageList
      {
         // This is the values view of the message map, and both Size and FirstMessageId read
         // through it.
         get { return this.mMessageMap.ValueList; }
      }

      public virtual int Size
      {
         get { return this.MessageList.Size; }
      }

      public virtual string FirstMessageId
      {
         // Returns the id of the first message the iterator yields, or null when the bundle is
         // empty. The loop stops as soon as it finds a non-null id.
         get
         {
            string messageId = null;

            ISpcfIterator<ISendableMessage> it = this.MessageList.Iterator;
            while (it.HasNext() && messageId == null)
            {
               messageId = ((SendableMessageImpl)it.Next()).MessageId;
            }

            return messageId;
         }
      }
   }
}
