#region Namespace Declarations

using System;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Primary.Logging;
using Intuit.Spc.Oip.Messaging.Client.Externalapi;
using Intuit.Spc.Oip.Messaging.Client.Core.Sort;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception;
using PriorityEnum = Intuit.Spc.Oip.Messaging.Client.Externalapi.Types.PriorityEnum;

#endregion

namespace Intuit.Spc.Oip.Messaging.Client.Core
{	
	/// <summary>
	/// GetMessagesResponseImpl Class
	/// Key Classes and Interfaces:
	/// <see cref="IGetMessagesResponse"/>
	/// 
	/// ===================================================================================
	/// Details:
	/// <p>
	///  This class is the implementation of the IGetMessagesResponse message received
	///  from OIP.  The blocking call getMessages will return this object to represent
	///  the back from transaction.
	///  </p>
	///
	/// </summary>

	public class GetMessagesResponseImpl : IGetMessagesResponse
	{
		#region Constructor

		public GetMessagesResponseImpl()
		{}
		
		#endregion
		
		#region Object Overrides
		
		/// <summary>
		/// Lists each channel with its received count, each followed by a comma, then closes the
		/// bracket.
		/// </summary>
		public override string ToString()
		{
			string str = "GetMessagesResponseImpl[";
			ISpcfIterator<string> iter = mChannelResponseMap.KeyList.Iterator;
			while (iter.HasNext())
			{
				string channel = iter.Next();
				ChannelMessagesResponseImpl impl = mChannelResponseMap.GetItem (channel);
				str = str + channel + ":" + impl.ReceivedCount + ",";
			}
			return str + "]";
		}
		
		/// <summary>
		/// Create a test instance.
		/// </summary>
		public static GetMessagesResponseImpl GenerateTestInstance (int channelCount,
																   int messageCount, string domain)
		{
			GetMessagesResponseImpl result = 
				new GetMessagesResponseImpl();

			SpcfList<string> channelList = SpcfFactory.Instance.CreateArrayList<string>();
			for (int i=0;i<channelCount;i++)
			{
				ChannelMessagesResponseImpl tmp = 
					ChannelMessagesResponseImpl.GenerateTestInstance (messageCount, null, domain);
				// Each generated channel is added to both the map and the channel list, keeping
				// Channels and the map in step.
				result.AddChannelMessagesResponse (tmp);
				channelList.Add (tmp.ChannelName);
			}
			result.ChannelList = channelList;
			return result;
		}
		
		#endregion

		#region Public Methods

		public virtual void AddChannelMessagesResponse (ChannelMessagesResponseImpl impl)
		{
			// A second response for the same channel name replaces the first.
			mChannelResponseMap.Add (impl.ChannelName, impl);
		}

		public virtual IChannelMessagesResponse GetMessagesForChannel (string channelName)
		{
			return mChannelResponseMap.GetItem (channelName);
		}
		
		/// <summary>
		/// An unknown channel name gives a null response and fails when its messages are read.
		/// </summary>
		public virtual SpcfCollection<string> GetMessageIdsForChannel (string channelName)
		{
			SpcfCollection<string> list = SpcfFactory.Instance.CreateArrayList<string>();
			IChannelMessagesResponse cmr = GetMessagesForChannel (channelName);
			SpcfList<IReceivedMessage> recList = cmr.ReceivedMessages;
			foreach (IReceivedMessage rm in recList)
			{
				list.Add (rm.MessageId);
			}
			return list;
		}
		
		/// <summary>
		/// Searches every channel, so a message id present in several channels is removed from
		/// each.
		/// </summary>
		public virtual void RemoveMessageFromResponse (string messageId)
		{
			foreach (string channelKey in mChannelResponseMap.KeyList)
			{
				ChannelMessagesResponseImpl chRespImpl = (ChannelMessagesResponseImpl) GetMessagesForChannel (channelKey);
				if (chRespImpl.ContainsMessage (messageId))
				{
					chRespImpl.RemoveMessageIfExists (messageId);
					logger.Debug
						("Removed message " + messageId + " from response.");
				}
			}
		}
		
        /// <summary>
        /// Insert all received messages into a set sorted by the received message comparator.
        /// </summary>
        /// <param name="messages">messages to sort.</param> 
        /// <returns>the sorted set</returns>
        private SpcfTreeSet<IReceivedMessage> SortMessagesIntoSet(SpcfArrayList<IReceivedMessage> messages)
        {
			// The tree set orders by ReceivedMessageComparator; messages the comparator rates
			// equal are kept only once.
			ISpcfComparator<IReceivedMessage> rcvdMsgComparator =
				new ReceivedMessageComparator();
			SpcfTreeSet<IReceivedMessage> tSet =
				SpcfTreeSet<IReceivedMessage>.CreateInstance (rcvdMsgComparator);
            foreach (IReceivedMessage rm in messages)
            {
                tSet.Add(rm);
            }
			return tSet;
		}
		
		#endregion
		
		#region Properties
		
		/// <summary>
		/// Built again from scratch on every read, so callers should cache the result instead of
		/// reading it repeatedly.
		/// </summary>
		public virtual SpcfList<IReceivedMessage> MessagesByPriority
		{
			get
			{
				SpcfArrayList<IReceivedMessage> dMessages = SpcfArrayList<IReceivedMessage>.CreateInstance();
				// Only channels in the channel list are collected; map entries missing from the
				// list are skipped, and listed channels with no map entry are ignored.
				foreach (string channelName in Channels)
				{
					ChannelMessagesResponseImpl chImpl = (ChannelMessagesResponseImpl) GetMessagesForChannel (channelName);
					if (chImpl != null)
					{
						if (chImpl.ReceivedCount > 0)
						{
							SpcfList<IReceivedMessage> recMsgs = chImpl.ReceivedMessages;
							foreach (IReceivedMessage msg in recMsgs)
							{
								dMessages.Add (msg);
							}
						}
					}
				}

				SpcfTreeSet<IReceivedMessage> resultSet = SortMessagesIntoSet (dMessages);
				SpcfList<IReceivedMessage> list = SpcfArrayList<IReceivedMessage>.CreateInstance();
				ISpcfIterator<IReceivedMessage> i = resultSet.Iterator;
				while (i.HasNext())
				{
					list.Add (i.Next());
				}
				return list;
			}
		}

		public virtual int MessageCount
		{
			get
			{
				// Counts after sorting into the set, so messages the comparator treats as
				// duplicates are counted once.
				return MessagesByPriority.Size;
			}
		}

		public virtual SpcfList<string> Channels
		{
			get
			{
				// An empty list is treated the same as null, so a response with no channels throws
				// on any read of the messages.
				if (mChannelNameList == null || mChannelNameList.Size == 0)
				{
					string msg = "GetMessagesResponse channel list is null - internal problem.";
					throw new System.Exception (msg);
				}
				return mChannelNameList;
			}
		}
		
		public virtual SpcfList<string> ChannelList
		{
			set
			{
				mChannelNameList = value;
			}
		}

		/// <returns> The first message received from the provided list, 
		///            or null if the list is empty.
		/// </returns>
		public virtual IReceivedMessage FirstMessage
		{
			get
			{
				IReceivedMessage result = null;
				SpcfList<IReceivedMessage> allMessages = this.MessagesByPriority;
				if (allMessages != null && allMessages.Size > 0)
				{
					// The first item in comparator order, which is taken to be the highest
					// priority.
					result = allMessages.GetItem (0);
				}
				return result;
			}
		}
		
		#endregion

		#region Variables
		
		/// <value> names of the channels in this response </value>
		protected SpcfList<string> mChannelNameList;

		/// <value> key string, value ChannelMessagesResponse instance.  </value>
		protected SpcfMap<string, ChannelMessagesResponseImpl> 
			mChannelResponseMap = SpcfHashMap<string, ChannelMessagesResponseImpl>.CreateInstance();

		/// <value> logger
		/// </value>
		private static SpcfLogger logger = 
			SpcfLogManager.GetLogger (typeof (GetMessagesResponseImpl));

		#endregion
	}
}
