using Intuit.Spc.Oip.Messaging.Client.Externalapi;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Types;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Util;

namespace Intuit.Spc.Oip.Messaging.Client.Core
{

	/// <summary>
	/// Implments externalapi.DeliveryDescription so as to be properly usuable by an external api/end-user app
	/// </summary>
	public class DeliveryDescriptionImpl : IDeliveryDescription
	{
		internal string mDomain;
		internal string mChannelName;
		internal PriorityEnum mPriorityType;
		internal SpcfCalendar mStartDate;
		internal SpcfCalendar mExpireDate;
		internal SpcfCalendar mClientReceiveDate;
		internal SpcfCalendar mCustomerReceiveDate;

		public DeliveryDescriptionImpl()
		{
		}

		/// <summary>
		/// Generates a new instance, populated a domain, channel name, priority (low), start date (2006-01-29),
		/// and an expiration date (2010-02-27?) </summary>
		/// <param name="channel"> - if null, then this uses a default, otherwise, use this string to specify </param>
		/// <param name="domain"> - if null, then this uses a default, otherwise, use this string to specify </param>
		/// <returns> the new DeliveryDescription </returns>
		public static DeliveryDescriptionImpl GenerateTestInstance(string channel, string domain)
		{
			// Values filled in for tests: null channel or domain fall back to the test defaults,
			// the dates are fixed and priority is low.
			DeliveryDescriptionImpl d = new DeliveryDescriptionImpl();
			if (channel == null)
			{
				d.ChannelName = "CLIENT_Test_Channel";
			}
			else
			{
				d.ChannelName = channel;
			}
			// The client receive date is the current time, so two test instances differ in this
			// field.
			d.ClientReceiveDate = SpcfCalendar.Now;
			if (domain == null)
			{
				d.Domain = "CLIENT_Test_Domain";
			}
			else
			{
				d.Domain = domain;
			}
			// The month numbers passed here are interpreted by SpcfFactory.CreateCalendar.
			d.ExpireDate = SpcfFactory.Instance.CreateCalendar(2010, 2, 27);
			d.Priority = PriorityEnum.low;
			d.StartDate = SpcfFactory.Instance.CreateCalendar(2006, 1, 29);

			return d;
		}

		public static DeliveryDescriptionImpl GenerateTestInstance()
		{
			// Passes the same defaults the null arguments would give.
			return DeliveryDescriptionImpl.GenerateTestInstance("CLIENT_Test_Channel", "CLIENT_Test_Domain");
		}


		public virtual string Domain
		{
			get
			{
				return mDomain;
			}
			set
			{
				mDomain = value;
			}
		}


		public virtual string ChannelName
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


		public virtual PriorityEnum Priority
		{
			get
			{
				return mPriorityType;
			}
			set
			{
				mPriorityType = value;
			}
		}


		public virtual SpcfCalendar StartDate
		{
			get
			{
				return mStartDate;
			}
			set
			{
				mStartDate = value;
			}
		}


		public virtual SpcfCalendar ExpireDate
		{
			get
			{
				return mExpireDate;
			}
			set
			{
				mExpireDate = value;
			}
		}


		/// <returns> client receive date </returns>
		public virtual SpcfCalendar ClientReceiveDate
		{
			get
			{
				return mClientReceiveDate;
			}
			set
			{
				mClientReceiveDate = value;
			}
		}



		public virtual SpcfCalendar CustomerReceiveDate
		{
			get
			{
				return mCustomerReceiveDate;
			}
			set
			{
				mCustomerReceiveDate = value;
			}
		}

	}
}
