namespace Intuit.Spc.Oip.Messaging.Client.Core
{
	using IChannelConfig = Intuit.Spc.Oip.Messaging.Client.Externalapi.IChannelConfig;
	using InvalidParameterException = Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception.InvalidParameterException;
	using ChannelTypeEnum = Intuit.Spc.Oip.Messaging.Client.Externalapi.Types.ChannelTypeEnum;
	using PriorityEnum = Intuit.Spc.Oip.Messaging.Client.Externalapi.Types.PriorityEnum;
	using StringUtil = Intuit.Spc.Oip.Messaging.Client.Externalapi.Util.StringUtil;

	/// <summary>
	/// <code>AbstractChannelConfigImpl</code> is the base level class for all outbound channel
	/// configurations.  This class defines characteristics applicable to all channel types.
	/// </summary>
	public abstract class AbstractChannelConfigImpl : IChannelConfig
	{
		public AbstractChannelConfigImpl()
		{
		}

		/// <summary>
		/// Returns the type of this channel configuration (e.g. Routed, ...) </summary>
		/// <returns> type of this channel configuration </returns>
		public virtual ChannelTypeEnum Type
		{
			get
			{
				return mChannelType;
			}
		}

		/// <summary>
		/// Gets or sets the default Time to Live for the messages submitted to this channel.
		/// The default time to live will only be used if the message being submitted
		/// does not specify a message-specific time to live. </summary>
		public virtual int DefaultTimeToLive
		{
			// Time to live defaults to 2592000, which is 30 days in seconds.
			get
			{
				return mDefaultTimeToLive;
			}
			set
			{
				mDefaultTimeToLive = value;
			}
		}

		/// <summary>
		/// Gets the default priority for this Channel </summary>
		/// <returns> default priority </returns>
		public virtual PriorityEnum DefaultPriority
		{
			get
			{
				return mDefaultPriority;
			}
			set
			{
				// NONE is stored as AVERAGE, so the default priority is never NONE.
				if (value == PriorityEnum.NONE)
				{
					mDefaultPriority = PriorityEnum.AVERAGE;
				}
				else
				{
					mDefaultPriority = value;
				}
			}
		}

		/// <summary>
		/// Gets the channel description for this Channel </summary>
		/// <returns> channel description </returns>
		public virtual string ChannelDescription
		{
			get
			{
				return mChannelDescription;
			}
			set
			{
				mChannelDescription = value;
			}
		}

		/// <summary>
		/// Gets the default stage for this Channel </summary>
		/// <returns> channel stage </returns>
		public virtual int DefaultStage
		{
			get
			{
				return mDefaultStage;
			}
			set
			{
				mDefaultStage = value;
			}
		}

		/// <summary>
		/// Ensures all required fields are populated and the populated
		/// fields pass all other required checks </summary>
		/// <exception cref="InvalidParameterException"> thrown when the
		/// client specified bad input data </exception>
		public virtual void AssertIsSubmittable()
		{
			// A null description is allowed; only a supplied description is checked.
			if (mChannelDescription != null && !StringUtil.IsDescriptionType(mChannelDescription))
			{
				string msg = "Channel description is too long or contains invalid characters.";
				throw new InvalidParameterException(msg, "IChannelConfig.Description");
			}
			// The stage must be within 0 to 10, both ends included.
			if (mDefaultStage < 0 || mDefaultStage > 10)
			{
				string msg = "Channel default stage value " + mDefaultStage + " must be between 0-10.";
				throw new InvalidParameterException(msg, "IChannelConfig.DefaultStage");
			}
			// The time to live must be positive and at most 315360000, which is ten years of 365
			// days in seconds.
			if (mDefaultTimeToLive <= 0)
			{
				string msg = "Channel default time to live value " + mDefaultTimeToLive + " must be greater than 0.";
				throw new InvalidParameterException(msg, "IChannelConfig.DefaultTimeToLive");
			}
			if (mDefaultTimeToLive > 315360000)
			{
				string msg = "Channel default time to live value " + mDefaultTimeToLive + " is too large.";
				throw new InvalidParameterException(msg, "IChannelConfig.DefaultTimeToLive");
			}
		}

		public override string ToString()
		{
			// The description is left out of the text.
			return mChannelType.ToString() + "," + mDefaultPriority.ToString() + "," + mDefaultStage + "," + mDefaultTimeToLive;
		}

		protected string mChannelDescription;
		protected ChannelTypeEnum mChannelType; // The type of channel being built and submitted
		protected int mDefaultTimeToLive = 2592000; // Default time to live for any message submitted to the channel
		protected PriorityEnum mDefaultPriority = PriorityEnum.AVERAGE; // default priority
		protected int mDefaultStage; // default stage value
	}
}
