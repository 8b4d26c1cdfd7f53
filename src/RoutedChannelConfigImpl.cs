using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Collections;

namespace Intuit.Spc.Oip.Messaging.Client.Core
{
	using IRoutedChannelConfig = Intuit.Spc.Oip.Messaging.Client.Externalapi.IRoutedChannelConfig;
	using InvalidParameterException = Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception.InvalidParameterException;
	using ChannelTypeEnum = Intuit.Spc.Oip.Messaging.Client.Externalapi.Types.ChannelTypeEnum;

	/// <summary>
	/// <code>RoutedChannelConfigImpl</code> is the implementation of the 
	/// <code>IRoutedChannelConfig</code> interface.  It defines the set
	/// of characteristics configurable for routed outbound channels. 
	/// </summary>
	public class RoutedChannelConfigImpl : AbstractChannelConfigImpl, IRoutedChannelConfig
	{
		/// <summary>
		/// Creates a new instance of <code>RoutedChannelConfigImpl</code> </summary>
		public RoutedChannelConfigImpl()
		{
			// Every routed channel starts with an empty destination list.
			mChannelType = ChannelTypeEnum.ROUTED;
			mDestinationList = SpcfFactory.Instance.CreateArrayList<object>();
		}

		/// <summary>
		/// Gets the channel destinations defined for this channel.
		/// Returns one value per configured destination. Each value
		/// is a <code>String</code> containing the destination name. </summary>
		/// <returns> list of channel destinations </returns>
		public virtual SpcfList<object> Destinations
		{
			get
			{
				return mDestinationList;
			}
		}
		/// <summary>
		/// Gets whether notification for this channel is enabled. </summary>
		/// <returns> true if notification is enabled, false otherwise </returns>
		public virtual bool NotificationEnabled
		{
			get
			{
				return mNotificationEnabled;
			}
			set
			{
				mNotificationEnabled = value;
			}
		}

		/// <summary>
		/// Duplicates and null are accepted here; nulls are rejected only when AssertIsSubmittable
		/// runs.
		/// </summary>
		public virtual void AddDestination(string destinationName)
		{
			mDestinationList.Add(destinationName);
		}

		/// <summary>
		/// Replaces the list rather than clearing it, so a list obtained earlier from Destinations
		/// keeps its old entries.
		/// </summary>
		public virtual void ResetDestinations()
		{
			mDestinationList = SpcfFactory.Instance.CreateArrayList<object>();
		}

		/// <summary>
		/// Ensures all required fields are populated and the populated
		/// fields pass all other required checks </summary>
		/// <exception cref="InvalidParameterException"> thrown when the
		/// client specified bad input data </exception>
		public override void AssertIsSubmittable()
		{
			// The base checks run first, so their errors are reported before destination errors.
			base.AssertIsSubmittable();
			for (int i = 0; i < mDestinationList.Size; i++)
			{
				// Only null entries are rejected. The message and field name refer to an endpoint
				// URL, but the destination strings themselves are not checked for format.
				if (mDestinationList.GetItem(i) == null)
				{
					string msg = "Channel endpoint URL value is not properly formatted.";
					throw new InvalidParameterException(msg, "IRoutedChannelConfig.EndPointURL");
				}
			}
		}

		protected SpcfList<object> mDestinationList; // The list of destinations which apply to this channel instance
		protected bool mNotificationEnabled; // The notification flag
	}
}
