using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Portability.Util;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Types;

namespace Intuit.Spc.Oip.Messaging.Client.Externalapi
{
   /// <summary>A message known by its id.</summary>
   public interface IMessage
   {
      string MessageId { get; }
   }

   /// <summary>A message to send, with the directives of its delivery.</summary>
   public interface ISendableMessage : IMessage
   {
      IDeliveryDirectives DeliveryDirectives { get; }
   }

   /// <summary>A message received, with the description of its delivery.</summary>
   public interface IReceivedMessage : IMessage
   {
      IDeliveryDescription DeliveryDescription { get; }
   }

   /// <summary>How an outgoing message is to be delivered.</summary>
   public interface IDeliveryDirectives
   {
      PriorityEnum Priority { get; }
   }

   /// <summary>How a received message was delivered.</summary>
   public interface IDeliveryDescription
   {
      PriorityEnum Priority { get; }
      SpcfCalendar StartDate { get; }
   }

   /// <summary>The messages received on one channel.</summary>
   public interface IChannelMessagesResponse
   {
      SpcfList<IReceivedMessage> ReceivedMessages { get; }
   }

   /// <summary>Named values, each with its value type, that describe the calling client.</summary>
   public interface IClientContext
   {
      SpcfCollection<string> KeyList();
      string Get(string key);
      string GetValueType(string key);
   }

   public interface IPayload { }
   public interface IBundle { }
   public interface IChannelConfig { }
   public interface IBroadcastChannelConfig : IChannelConfig { }
   public interface IRoutedChannelConfig : IChannelConfig { }
   public interface IMessageChannel { }
   public interface IProduct { }
   public interface IDeliveryDestination { }
   public interface IChannelMessagesRequest { }
   public interface IChannelRequestContext { }
   public interface IGetMessagesResponse { }
}
