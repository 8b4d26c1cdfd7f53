namespace Intuit.Spc.Oip.Messaging.Client.Core
{
	using Intuit.Spc.Foundations.Portability.Collections;
	using IChannelMessagesResponse = Intuit.Spc.Oip.Messaging.Client.Externalapi.IChannelMessagesResponse;
	using OipClientException = Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception.OipClientException;
	using IReceivedMessage = Intuit.Spc.Oip.Messaging.Client.Externalapi.IReceivedMessage;
	using OipFactory = Intuit.Spc.Oip.Messaging.Client.Externalapi.Factory.OipFactory;

	/// <summary>
	/// Implements the IChannelMessagesResponse interface.
	/// 
	/// ChannelMessagesResponse objects are returned from the ReceivingClient interface.
	/// They returns a list of one or more messages received from the service provider
	/// for the channel specified in the request.
	/// </summary>
	public class ChannelMessagesResponseImpl : IChannelMessagesResponse
	{
		/// <summary>
		/// Returns the ChannelName corresponding to the messages requested in a
		/// ChannelMessageRequest.  This channel name will match the channelName provided
		/// in the request. </summary>
		/// <returns> the channelName associated with this set of messages </returns>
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

		/// <summary>
		/// Returns the exception defined in this response, if any </summary>
		/// <returns> the OipClientException which occurred </returns>
		public virtual OipClientException Exception
		{
			get
			{
				return mException;
			}
			set
			{
				mException = value;
			}
		}

        public virtual void AddReceivedMessage(ReceivedMessageImpl impl)
        {
            mReceivedMessageList.Add(impl);
        }

        /// <summary>
        /// Returns the count of messages contained in this response </summary>
        /// <returns> the count of messages contained in this response </returns>
        public virtual int ReceivedCount
        {
            get
            {
                return mReceivedMessageList.Size;
            }
        }

        /// <summary>
        /// Returns the list of messages contained in this response </summary>
        /// <returns> a List containing IReceivedMessage Objects </returns>
        public virtual SpcfList<IReceivedMessage> ReceivedMessages
        {
            get
            {
                // An empty response returns a fresh empty list instead of the internal one.
                // Otherwise callers receive the internal list itself and can change it.
                if (mReceivedMessageList.Size == 0)
                {
                    return SpcfArrayList<object>.CreateInstance<IReceivedMessage>();
                }
                return mReceivedMessageList;
            }
        }

        public virtual bool ContainsMessage(string messageId)
        {
            foreach (IReceivedMessage receivedMsg in mReceivedMessageList)
            {
                // Throws NullReferenceException if a stored message has a null id.
                if (receivedMsg.MessageId.Equals(messageId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes only the last message with the given id, leaving earlier duplicates in place.
        /// Returns null when there is no match. Every entry must be a ReceivedMessageImpl or the
        /// cast throws.
        /// </summary>
        public virtual ReceivedMessageImpl RemoveMessageIfExists(string messageId)
        {
            ReceivedMessageImpl removeMe = null;
            foreach (IReceivedMessage receivedMsg in mReceivedMessageList)
            {
                ReceivedMessageImpl receivedMessageImpl = (ReceivedMessageImpl)receivedMsg;
                if (receivedMessageImpl.MessageId.Equals(messageId))
                {
                    removeMe = receivedMessageImpl;
                }
            }
            if (removeMe != null)
            {
                // The removal happens after the loop, because changing the list inside the foreach
                // would break the enumeration.
                mReceivedMessageList.Remove(removeMe);
            }
            return removeMe;
        }

		/// <summary>
		/// Returns a boolean value indicating whether there are any more messages to retrieve </summary>
		/// <returns> boolean value indicating whether there are any more messages to retrieve </returns>
		public virtual bool MayHaveUnretrievedMessages()
		{
			return mUnretrievedMessages;
		}

		public virtual void HasUnretrievedMessages(bool hasMore)
		{
			mUnretrievedMessages = hasMore;
		}

		public static ChannelMessagesResponseImpl GenerateTestInstance(int messageCount, string channel, string domain)
		{
            // A null channel gets a generated "C-" name, which is also used for every generated
            // message.
            if (channel == null)
            {
                channel = "C-" + OipFactory.NextIncrementValue;
            }
			ChannelMessagesResponseImpl newResponse = new ChannelMessagesResponseImpl();
            for (int i = 0; i < messageCount; i++)
            {
                ReceivedMessageImpl message = ReceivedMessageImpl.GenerateTestInstance(channel, domain);
                newResponse.AddReceivedMessage(message);
            }
            newResponse.ChannelName = channel;
			return newResponse;
		}

		internal string mChannelName;
		internal OipClientException mException;
        internal SpcfList<IReceivedMessage> mReceivedMessageList = SpcfArrayList<object>.CreateInstance<IReceivedMessage>();
        internal bool mUnretrievedMessages = false;
	}
}
