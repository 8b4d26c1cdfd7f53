namespace Intuit.Spc.Oip.Messaging.Client.Core
{
	using Intuit.Spc.Foundations.Portability.Collections;
	using IDeliveryDescription = Intuit.Spc.Oip.Messaging.Client.Externalapi.IDeliveryDescription;
	using IReceivedMessage = Intuit.Spc.Oip.Messaging.Client.Externalapi.IReceivedMessage;
	using OipFactory = Intuit.Spc.Oip.Messaging.Client.Externalapi.Factory.OipFactory;

	/// <summary>
	/// Implementation of the IReceivedMessage Interface.
	/// Represents an individual message returned from the OIP.
	/// Contains the actual data, metadata, properties, and the
	/// MessageId.
	/// Includes additional information containing basic information
	/// about the Channel from which this message was submitted,
	/// the mechanism for delivery and any other useful Envelope
	/// information.  Note that specific information may or may not
	/// be available based on data representation in the envelope.
	/// </summary>
	public class ReceivedMessageImpl : MessageImpl, IReceivedMessage
	{
		/// <summary>
		/// Creates a new instance of <code>ReceivedMessageImpl</code> </summary>
		/// <param name="messageId"> the messageId of this message </param>
		public ReceivedMessageImpl(string messageId)
		{
			// Allow clients to set their own id if they want
			mMessageId = messageId;
		}

		/// <summary>
		/// Generates a test instance - Used only in testing </summary>
		/// <param name="domain"> optional domain name to override the domain name in the service config </param>
		public static ReceivedMessageImpl GenerateTestInstance(string channel, string domain)
		{
            // A MessageImpl is built only to borrow a fresh generated id.
            MessageImpl newMsg = new MessageImpl();
            ReceivedMessageImpl newReceivedMsg = new ReceivedMessageImpl(newMsg.MessageId);
            newReceivedMsg.Payload = PayloadImpl.GenerateTestInstance();
            newReceivedMsg.DeliveryDescription = DeliveryDescriptionImpl.GenerateTestInstance(channel, domain);

            return newReceivedMsg;
		}

		/// <summary>
		/// Generates a test instance - Used only in testing </summary>
		public static ReceivedMessageImpl GenerateTestInstance()
		{
            string channel = "C-" + OipFactory.NextIncrementValue;
            return GenerateTestInstance(channel, "x");
		}

		/// <summary>
		/// Returns an empty list for null input. The ids keep the order of the messages and may
		/// repeat.
		/// </summary>
		public static SpcfList<string> GetMessageIdsFromMessageList(SpcfList<IReceivedMessage> msgs)
		{
			SpcfList<string> arrMsgIDs = SpcfArrayList<object>.CreateInstance<string>();
			if (msgs == null)
			{
				return arrMsgIDs;
			}
			foreach(IReceivedMessage msg in msgs)
			{
				arrMsgIDs.Add(msg.MessageId);
			}
			return arrMsgIDs;
		}

		/// <summary>
		/// Implement the getter method of the <code>IReceivedMessage</code> interface and
		/// Returns this message's delivery description. </summary>
		/// <returns> the deliveryDescription </returns>
        public virtual IDeliveryDescription DeliveryDescription
		{
			get
			{
				return mDeliveryDescription;
			}
            set
            {
                // The cast throws InvalidCastException for any other IDeliveryDescription
                // implementation.
                mDeliveryDescription = (DeliveryDescriptionImpl)value;
            }
		}

		/// <summary>
		/// Sets the Payload associated with this instance </summary>
		/// <param name="payload"> Payload for this received message </param>
		public virtual PayloadImpl Payload
		{
			set
			{
				mPayload = value;
			}
		}

        internal DeliveryDescriptionImpl mDeliveryDescription; // The OipDel containing information about this message's delivery
	}
}
