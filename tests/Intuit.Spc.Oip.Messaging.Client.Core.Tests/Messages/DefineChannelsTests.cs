/*
 * Tests channel definitions. MessageChannelImpl with a broadcast or routed config must pass
 * AssertIsSubmittable at each range limit and fail one step past it. The error names the offending
 * parameter. It also checks DeliveryDestinationImpl validation, the comma-separated ToString of
 * configs, and that a default priority of NONE is stored as AVERAGE.
 */
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Oip.Messaging.Client.Core;
using Intuit.Spc.Oip.Messaging.Client.Externalapi;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Impl;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Types;
using Xunit;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Tests.Messages
{
   public class DefineChannelsTests
   {
      /// <summary>
      /// "orders.v2" is a valid name; the dot is allowed, while the space in "orders v2" below is
      /// refused.
      /// </summary>
      private static MessageChannelImpl Channel(AbstractChannelConfigImpl config)
      {
         MessageChannelImpl channel = new MessageChannelImpl();
         channel.ChannelName = "orders.v2";
         channel.ChannelConfig = config;
         return channel;
      }

      [Fact]
      public void Channels_BroadcastAndRoutedWithDestination_AreSubmittableAtTheLimits()
      {
         BroadcastChannelConfigImpl broadcast = new BroadcastChannelConfigImpl();
         // Upper limits for stage (10) and time to live (315360000), and the lower limit for
         // polling frequency (1). The Theory below shows one step past each is refused.
         broadcast.DefaultStage = 10;
         broadcast.DefaultTimeToLive = 315360000;
         broadcast.PollingFrequency = 1;
         broadcast.DefaultPriority = PriorityEnum.HIGH;
         SpcfList<IProduct> products = SpcfArrayList<IProduct>.CreateInstance();
         products.Add(new SimpleProduct("Intuit", "1.0"));
         broadcast.RelatedProductList = products;
         Channel(broadcast).AssertIsSubmittable();

         RoutedChannelConfigImpl routed = new RoutedChannelConfigImpl();
         routed.ChannelDescription = "Orders for Mordor";
         // Lower limits: stage 0 and a time to live of 1.
         routed.DefaultStage = 0;
         routed.DefaultTimeToLive = 1;
         routed.AddDestination("Mordor");
         Channel(routed).AssertIsSubmittable();

         DeliveryDestinationImpl destination = new DeliveryDestinationImpl();
         destination.DestinationName = "Mordor";
         destination.EndpointUri = "https://mordor.invalid/oip";
         destination.AssertIsSubmittable();

         // ToString gives type, default priority, stage and time to live, joined with commas.
         Assert.Equal("BROADCAST," + PriorityEnum.HIGH + ",10,315360000", broadcast.ToString());
         // A routed config with no priority set reports AVERAGE.
         Assert.Equal("ROUTED," + PriorityEnum.AVERAGE + ",0,1", routed.ToString());
      }

      [Fact]
      public void ChannelConfig_DefaultPriorityNone_IsStoredAsAverage()
      {
         RoutedChannelConfigImpl config = new RoutedChannelConfigImpl();
         config.DefaultPriority = PriorityEnum.LOW;
         // NONE replaces LOW with AVERAGE; it is not ignored.
         config.DefaultPriority = PriorityEnum.NONE;
         Assert.Equal(PriorityEnum.AVERAGE, config.DefaultPriority);
      }

      [Theory]
      [InlineData("name", "IMessageChannel.ChannelName")]
      [InlineData("config", "IMessageChannel.ChannelConfig")]
      [InlineData("description", "IChannelConfig.Description")]
      [InlineData("stage-1", "IChannelConfig.DefaultStage")]
      [InlineData("stage11", "IChannelConfig.DefaultStage")]
      [InlineData("ttl0", "IChannelConfig.DefaultTimeToLive")]
      [InlineData("ttl315360001", "IChannelConfig.DefaultTimeToLive")]
      [InlineData("polling0", "IBroadcastChannelConfig.PollingFrequency")]
      [InlineData("polling-1", "IBroadcastChannelConfig.PollingFrequency")]
      [InlineData("nullDestination", "IRoutedChannelConfig.EndPointURL")]
      public void Channel_AssertIsSubmittable_RefusesBadField(string fault, string parameter)
      {
         BroadcastChannelConfigImpl broadcast = new BroadcastChannelConfigImpl();
         RoutedChannelConfigImpl routed = new RoutedChannelConfigImpl();
         MessageChannelImpl channel = Channel(broadcast);
         switch (fault)
         {
            case "name": channel.ChannelName = "orders v2"; break;
            case "config": channel.ChannelConfig = null; break;
            // A tab in the description is refused.
            case "description": broadcast.ChannelDescription = "tab\there"; break;
            case "stage-1": broadcast.DefaultStage = -1; break;
            case "stage11": broadcast.DefaultStage = 11; break;
            case "ttl0": broadcast.DefaultTimeToLive = 0; break;
            case "ttl315360001": broadcast.DefaultTimeToLive = 315360001; break;
            case "polling0": broadcast.PollingFrequency = 0; break;
            case "polling-1": broadcast.PollingFrequency = -1; break;
            case "nullDestination":
               // A valid destination comes first, so the error must come from the null entry after
               // it.
               routed.AddDestination("Gondor");
               routed.AddDestination(null);
               channel.ChannelConfig = routed;
               break;
         }

         InvalidParameterException e = Assert.Throws<InvalidParameterException>(() => channel.AssertIsSubmittable());
         Assert.Equal(parameter, e.ParameterName);
      }

      /// <summary>
      /// The cases are a null name, a description with a bell control character, and an endpoint
      /// made only of a space.
      /// </summary>
      [Theory]
      [InlineData(null, null, "https://gondor.invalid", "DeliveryDestination.DestinationName")]
      [InlineData("Gondor", "bell\u0007", "https://gondor.invalid", "DeliveryDestination.Description")]
      [InlineData("Gondor", "Facebook", " ", "DeliveryDestination.EndpointUri")]
      public void DeliveryDestination_AssertIsSubmittable_RefusesBadField(string name, string description, string endpoint, string parameter)
      {
         DeliveryDestinationImpl destination = new DeliveryDestinationImpl();
         destination.DestinationName = name;
         destination.Description = description;
         destination.EndpointUri = endpoint;

         InvalidParameterException e = Assert.Throws<InvalidParameterException>(() => destination.AssertIsSubmittable());
         Assert.Equal(parameter, e.ParameterName);
      }
   }
}
