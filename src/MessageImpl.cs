namespace Intuit.Spc.Oip.Messaging.Client.Core
{
	using IMessage = Intuit.Spc.Oip.Messaging.Client.Externalapi.IMessage;
	using IPayload = Intuit.Spc.Oip.Messaging.Client.Externalapi.IPayload;
    using Guid = Intuit.Spc.Oip.Messaging.Client.Core.Util.Guid;

    /// <summary>
	/// The concrete implementation of the IMessage Interface.
	/// Used internally by the client for all messages type.
	/// The Message instances can be self-generating allowing developers to
	/// simply instantiate an instance of this class and pass it to a submit
	/// method.
	/// </summary>
	public class MessageImpl : IMessage
    {
		public const int MESSAGE_ID_GUID_LENGTH = 32;
		public const char MESSAGE_ID_SEPARATOR = '-';
		public const int MESSAGE_ID_COUNTER_LENGTH = 8;

		/// <summary>
		/// The counter starts at a random value below 99999999 so that separate runs are less
		/// likely to repeat ids.
		/// </summary>
		protected static int MESSAGE_ID_CURRENT_COUNTER = Guid.RandomInt(99999999); 

		public static int NextCounter
		{
			get
			{
				// The increment is not synchronized; concurrent callers can receive the same
				// value.
				return MESSAGE_ID_CURRENT_COUNTER++;
			}
		}

		/// <summary>
		/// Default implementation of the IMessage interface.  Initializes the MessageID
		/// field to a newly generated, unique value.
		/// <br><br>
		/// Developers can specify a MessageID by creating an instance of this class
		/// and using the MessageId setter.
		/// </summary>
		public MessageImpl()
		{
            // Builds the id as 32 generated characters, '-', then the counter padded with zeros to
            // 8 digits, for example "...-00000042".
            mMessageId = Guid.Generate(MESSAGE_ID_GUID_LENGTH);
            mMessageId = mMessageId + MESSAGE_ID_SEPARATOR;
            string counter = "" + NextCounter;
            // A counter of more than 8 digits is not padded or cut, so the id grows longer.
            for (int i = MESSAGE_ID_COUNTER_LENGTH - counter.Length; i > 0; i--)
            {
                mMessageId += "0";
            }
            mMessageId += counter;
		}

		/// <summary>
		/// Returns the unique message ID.  The id consists of a generated identifier
		/// of 32 characters, a "-" separator character, and an incrementing number
		/// padded with zeros to eight digits. </summary>
		/// <returns> messageId associated with this message </returns>
		public virtual string MessageId
		{
			get
			{
				return mMessageId;
			}
			set
			{
				mMessageId = value;
			}
		}

		/// <summary>
		/// Returns the IPayload object which applies to this instance </summary>
		/// <returns> payload for this message </returns>
        public virtual IPayload Payload
		{
			get
			{
				return mPayload;
			}
		}

		protected string mMessageId;
		protected PayloadImpl mPayload;
	}
}
