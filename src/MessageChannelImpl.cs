/*
 * Channel definition holding a name and a configuration. It has a pre-submission check and two
 * factories that build sample channels. AssertIsSubmittable checks the name format, then that a
 * config exists, then runs the config's own check. Each failure throws InvalidParameterException
 * naming the offending property. The config setter casts to the abstract config class, so only
 * configs derived from it can be stored.
 */
using System;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Oip.Messaging.Client.Externalapi;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Types;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Impl;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Util;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception;

namespace Intuit.Spc.Oip.Messaging.Client.Core
{	
	public class MessageChannelImpl : IMessageChannel
	{
		public const String CHANNEL_TYPE_BROADCAST = "broadcast";
		
		protected String mChannelName;
		protected AbstractChannelConfigImpl mChannelConfig;
		
		public MessageChannelImpl()
		{

		}

        /// <summary>
        /// The null-config check must come before the delegated call at the end; otherwise a
        /// missing config would fail with a null reference instead of a parameter error.
        /// </summary>
        public virtual void AssertIsSubmittable()
        {
            if (!StringUtil.IsNameType(mChannelName))
            {
                String msg = "Channel name value is not property formatted.";
                throw new InvalidParameterException(msg, "IMessageChannel.ChannelName");
            }

            if (mChannelConfig == null)
            {
                String msg = "Channel config has not been set for the new channel.";
                throw new InvalidParameterException(msg, "IMessageChannel.ChannelConfig");
            }
            mChannelConfig.AssertIsSubmittable();

        }
		/// <summary>
		/// Builds a broadcast channel with a 2592000-second (30-day) default lifetime, 86400-second
		/// (daily) polling and a single related product.
		/// </summary>
		public static MessageChannelImpl GenerateTestInstance()
		{
			MessageChannelImpl channel = new MessageChannelImpl();
			
			channel.ChannelName = "test_channel_name";
			
			BroadcastChannelConfigImpl config = new BroadcastChannelConfigImpl();
			
			config.ChannelDescription = "Test description";
			config.DefaultPriority = PriorityEnum.Medium;
			config.DefaultTimeToLive = 2592000; // 30 days in seconds
			config.PollingFrequency = 86400; // 1 day in seconds
			
			SpcfList<IProduct> list = SpcfFactory.Instance.CreateArrayList<IProduct>();
			
			list.Add(new SimpleProduct("Intuit","1.0"));
			config.RelatedProductList = list;
			
			channel.ChannelConfig = config;
			
			return channel;
		}
		
		/// <summary>
		/// Builds a routed channel with two destinations; unlike the broadcast sample, it sets no
		/// polling frequency.
		/// </summary>
		public static MessageChannelImpl GenerateRoutedTestInstance()
		{
			MessageChannelImpl channel = new MessageChannelImpl();
			
			channel.ChannelName = "test_channel_name";
			
			RoutedChannelConfigImpl config = new RoutedChannelConfigImpl();
			
			config.ChannelDescription = "Test description";
			config.DefaultPriority = PriorityEnum.Medium;
			config.DefaultTimeToLive = 2592000; // 30 days in seconds


			config.AddDestination("Mordor");
			config.AddDestination("Gondor");

			channel.ChannelConfig = config;
			
			return channel;
		}

		#region -- Properties --
		
		public virtual String ChannelName 
		{
			
			get 
			{
				return mChannelName;
			}
			set 
			{
				mChannelName = value;
			}
			
		}

		public virtual IChannelConfig ChannelConfig 
		{
			get
			{
				return mChannelConfig;
			}
			set
			{
				// A value not derived from AbstractChannelConfigImpl throws InvalidCastException
				// here. Null passes the cast and is rejected later by AssertIsSubmittable.
				mChannelConfig = (AbstractChannelConfigImpl)value;
			}
		}

		# endregion
		
	}
}
