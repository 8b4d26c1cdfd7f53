namespace Intuit.Spc.Oip.Messaging.Client.Core
{
	using Intuit.Spc.Foundations.Primary.Logging;
	using DeliveryDestination = Intuit.Spc.Oip.Messaging.Client.Externalapi.IDeliveryDestination;
	using InvalidParameterException = Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception.InvalidParameterException;
	using StringUtil = Intuit.Spc.Oip.Messaging.Client.Externalapi.Util.StringUtil;

	/// <summary>
	/// This is the concrete implementation of the DeliveryDestination SPI.  SPI implementors
	/// should wrap this object in an adaptor.
	/// <p>
	/// Note: not all abstractions get implemented this way. It's only done when an adapter
	/// is required for some subclass that needs some additional properties. This class as is more
	/// than sufficies for its purpose.
	/// </summary>
	public class DeliveryDestinationImpl : DeliveryDestination
	{
		/// <summary>
		/// Empty constructor </summary>
		public DeliveryDestinationImpl()
		{
		}

		/// <summary>
		/// Performs a checkup that all the necessary information is in place. </summary>
		public virtual void AssertIsSubmittable()
		{
			// The name must pass the name-type check, which is also how a missing name is
			// detected.
			if (!StringUtil.IsNameType(mDestinationName))
			{
				string msg = "DeliveryDestination name is required, but is missing.";
				throw new InvalidParameterException(msg, "DeliveryDestination.DestinationName");
			}
			// A null description is allowed; only a supplied one must pass the description-type
			// check.
			if (mDescription != null && !StringUtil.IsDescriptionType(mDescription))
			{
				string msg = "DeliveryDestination description is specified, but not of OIP Description type.";
				throw new InvalidParameterException(msg, "DeliveryDestination.Description");
			}
			// The endpoint URI must be present; its format is not checked here.
			if (StringUtil.IsEmptyString(mEndpointUri))
			{
				string msg = "DeliveryDestination endpointUri is required, but is missing.";
				throw new InvalidParameterException(msg, "DeliveryDestination.EndpointUri");
			}
		}

		/// <summary>
		/// Gets the Destination Name </summary>
		/// <returns> destination name </returns>
		public virtual string DestinationName
		{
			get
			{
				return mDestinationName;
			}
			set
			{
				mDestinationName = value;
			}
		}

		/// <summary>
		/// Gets the Destination Description </summary>
		/// <returns> destination description </returns>
		public virtual string Description
		{
			get
			{
				return mDescription;
			}
			set
			{
				mDescription = value;
			}
		}

		/// <summary>
		/// Gets the Destination's endpoindUri </summary>
		/// <returns> endpoint URI </returns>
		public virtual string EndpointUri
		{
			get
			{
				return mEndpointUri;
			}
			set
			{
				mEndpointUri = value;
			}
		}

		private static SpcfLogger logger = SpcfLogManager.GetLogger(typeof(DeliveryDestinationImpl));

		protected string mDestinationName; // this destinations's logical name
		protected string mDescription; // this description of the logical name for this destination, such as 'Facebook'
		protected string mEndpointUri; // service endpoint unique resource indentifier
	}
}
