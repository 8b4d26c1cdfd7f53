using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Collections;

namespace Intuit.Spc.Oip.Messaging.Client.Core
{
    /// <summary>
    /// Holds message ids per channel for one domain and caller. Instances are kept in a static
    /// registry, and channels with unsaved changes are tracked in static dirty lists under the same
    /// key.
    /// </summary>
    public class MessageHistory
    {
        private static SpcfHashMap<string, MessageHistory> mDomainHistories =
            SpcfHashMap<object, object>.CreateInstance<string, MessageHistory>();

        private static SpcfHashMap<string, SpcfList<string>> mDirtyList =
            SpcfHashMap<object, object>.CreateInstance<string, SpcfList<string>>();

        public static MessageHistory GetMessageHistory(string domainName, string callerID)
        {
            SpcfParamValidator.CheckIsNotNull(domainName, "DomainName");
            SpcfParamValidator.CheckIsNotNull(callerID, "CallerID");

            // The registry key is callerID followed directly by domainName; MarkDirty, ClearDirty
            // and IsDirty build the same key.
            string key = callerID + domainName;
            lock (mDomainHistories)
            {
                MessageHistory history = mDomainHistories.GetItem(key);

                // The first request for a key creates and registers the history; later requests
                // return that same instance.
                if (history == null)
                {
                    history = new MessageHistory(domainName, callerID);
                    mDomainHistories.Add(key, history);
                }

                return history;
            }
        }

        public static void MarkDirty(string domainName, string callerID, string channelName)
        {
            string key = callerID + domainName;

            lock (mDirtyList)
            {
                SpcfList<string> dirtyList = mDirtyList.GetItem(key);

                if (dirtyList == null)
                {
                    dirtyList = SpcfArrayList<object>.CreateInstance<string>();
                    mDirtyList.Add(key, dirtyList);
                }

                // A channel appears at most once in a dirty list, however often it is marked.
                if (!HasChannel(dirtyList, channelName))
                {
                    dirtyList.Add(channelName);
                }
            }
        }

        public static void ClearDirty(string domainName, string callerID, string channelName)
        {
            string key = callerID + domainName;

            lock (mDirtyList)
            {
                SpcfList<string> dirtyList = mDirtyList.GetItem(key);

                if (dirtyList != null)
                {
                    // Removes the first matching channel and stops; MarkDirty never adds a channel
                    // twice, so one removal clears the mark.
                    for (ISpcfIterator<string> i = dirtyList.Iterator; i.HasNext();)
                    {
                        string channel = i.Next();

                        if (string.CompareOrdinal(channel, channelName) == 0)
                        {
                            dirtyList.Remove(i.Current);
                            return;
                        }
                    }
                }
            }
        }

        public static bool IsDirty(string domainName, string callerID, string channelName)
        {
            string key = callerID + domainName;

            lock (mDirtyList)
            {
                SpcfList<string> dirtyList = mDirtyList.GetItem(key);
                return dirtyList != null && HasChannel(dirtyList, channelName);
            }
        }

        private static bool HasChannel(SpcfList<string> dirtyList, string channelName)
        {
            foreach (string channel in dirtyList)
            {
                if (string.CompareOrdinal(channel, channelName) == 0)
                    return true;
            }
            return false;
        }

        //mapping channelname with the array list of OIP History Entries
        private SpcfHashMap<string, SpcfList<HistoryEntry>> mChannelHistory =
            SpcfHashMap<object, object>.CreateInstance<string, SpcfList<HistoryEntry>>();

        private string mDomainName;
        private string mOwnerID;

        /// <summary>
        /// Held by SetMessageHistories and AddMessage(channel, entry) while they read or change
        /// mChannelHistory.
        /// </summary>
        private object mSynchronization = new object();

        // Constructor which instantiates domain name and callerId associated with it.
        public MessageHistory(string domainName, string callerID)
        {
            mDomainName = domainName;
            mOwnerID = callerID;
        }

        // Add a message to the message history.
        public virtual void AddMessage(string channel, string messageId)
        {
            AddMessage(channel, messageId, HistoryEntry.MessageHistoryStatus.DELIVERED);
        }

        public virtual void AddMessage(string channel, string messageId,
                                       HistoryEntry.MessageHistoryStatus status)
        {
            SpcfParamValidator.CheckIsNotNullOrEmptyString(channel, "channel");
            SpcfParamValidator.CheckIsNotNullOrEmptyString(messageId, "messageId");
            AddMessage(channel, new HistoryEntry(messageId, status));
        }

        public virtual void AddMessages(string channel, SpcfCollection<string> messageIds)
        {
            AddMessages(channel, messageIds, HistoryEntry.MessageHistoryStatus.DELIVERED);
        }

        public virtual void AddMessages(string channel, SpcfCollection<string> messageIds,
                                        HistoryEntry.MessageHistoryStatus status)
        {
            SpcfParamValidator.CheckIsNotNullOrEmptyString(channel, "channel");
            SpcfParamValidator.CheckIsNotNull(messageIds, "messageIds");
            foreach (string messageID in messageIds)
            {
                AddMessage(channel, new HistoryEntry(messageID, status));
            }
        }

        public virtual void SetMessageHistories(string channel, SpcfList<HistoryEntry> historyEntries)
        {
            lock (mSynchronization)
            {
                // Replaces any list already stored for the channel and does not mark the channel
                // dirty.
                mChannelHistory.Add(channel, historyEntries);
            }
        }

        public virtual void AddMessage(string channel, HistoryEntry entry)
        {
            SpcfParamValidator.CheckIsNotNullOrEmptyString(channel, "channel");
            SpcfParamValidator.CheckIsNotNull(entry, "entry");


            lock (mSynchronization)
            {
                SpcfList<HistoryEntry> history = mChannelHistory.GetItem(channel);					
                // A channel seen for the first time gets a new list holding the entry and is
                // marked dirty.
                if (null == history)
                {
                    history = SpcfArrayList<object>.CreateInstance<HistoryEntry>();
                    history.Add(entry);
                    mChannelHistory.Add(channel, history);
                    MarkDirty(DomainName, OwnerID, channel);
                }
                else if (!HasMessageId(history, entry))
                {
                    history.Add(entry);
                    MarkDirty(DomainName, OwnerID, channel);
                }
                else
                {
						//  Does this messageId / status pair exist in the history? 
						//  If so, check the status against what's in the history, and update the history if the status has changed.
						//  otherwise, ignore (it's already in history). That solves #9881, where multiple copies of the same msg 
						//  are added to history (because the core retrieves it more than once, though the browser gets it only once).
							
						//  This is the first hint of a problem with the implementation, 
						//  where OIP's MessageHistory object can have only one of a given messageID,
						//  whereas OIP1.4 can handle multiple history entries for the same messageID,
						//  each with a different status. 
						
						//  This is best seen in the prefetchOnly=true case, 
						//  where each message first has status PREFETCHED (here), then gets status DELIVERED (downstream). 
						
						//  The only way to handle this is to listen for AppGateway Response Ack messages, at profurl="Response/v1.4", 
						//  or better, for the OIP /history request.
							
						//  The OIP 1.3 API fudges the issue a bit by having core.acknowlege() 
						//  internally issue a /history request to OIP with the blocking=false option. 
						//  And the /history result does the right thing. 
						//  (Not sure how it retreives multiples of the same messageId appropriately, 
						//  but my sense is that the actual message retrieval portion of /history is slaved to the response/ job...).
							
						//  In the mean time, I'll do the same as the default case (case 1), 
						//  where the history entry is simply updated with the status.
						//  Perhaps we should throw an exception in this case...
						
                    if (GetMessage(channel, entry.MessageId).Status != entry.Status)
                    {
                        SetMessageStatus(channel, entry.MessageId, entry.Status);
                    }
                }
            }
        }

        // Updates the status of the specified message.
        public virtual bool SetMessageStatus(string channel, string messageId,
                                             HistoryEntry.MessageHistoryStatus status)
        {
            bool isDirty = false;
            HistoryEntry entry = GetMessage(channel, messageId);
            // An unknown message returns false and changes nothing; true only when the status
            // actually changed.
            if (null != entry && entry.mStatus != status)
            {
                entry.mStatus = status;
                isDirty = true;
                MarkDirty(DomainName, OwnerID, channel);
            }
            return isDirty;
        }

        private bool HasMessageId(SpcfList<HistoryEntry> history, HistoryEntry entry)
        {
            foreach (HistoryEntry item in history)
            {
                if (string.CompareOrdinal(item.mMessageId, entry.mMessageId) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        // Returns the specified message history.
        public virtual HistoryEntry GetMessage(string channel, string messageId)
        {
            SpcfParamValidator.CheckIsNotNullOrEmptyString(channel, "channel");
            SpcfParamValidator.CheckIsNotNullOrEmptyString(messageId, "messageId");
            SpcfList<HistoryEntry> history = mChannelHistory.GetItem(channel);

            if (null != history)
            {
                foreach (HistoryEntry entry in history)
                {
                    // Ids are compared ordinally, so case matters; null entries are skipped.
                    if (null != entry && string.CompareOrdinal(entry.mMessageId, messageId) == 0)
                    {
                        return entry;
                    }
                }
            }

            return null;
        }

        public virtual bool HasMessage(string channel, string messageId)
        {
            SpcfParamValidator.CheckIsNotNullOrEmptyString(channel, "channel");
            SpcfParamValidator.CheckIsNotNullOrEmptyString(messageId, "messageId");
            return null != GetMessage(channel, messageId);
        }

        public virtual bool HasDeliveredMessage(string channel, string messageId)
        {
            SpcfParamValidator.CheckIsNotNullOrEmptyString(channel, "channel");
            SpcfParamValidator.CheckIsNotNullOrEmptyString(messageId, "messageId");
            HistoryEntry message = GetMessage(channel, messageId);
            if (null != message && message.Status == HistoryEntry.MessageHistoryStatus.DELIVERED)
            {
                return true;
            }
            return false;
        }

        // Returns all messages from the given channel.
        public virtual SpcfCollection<string> GetAllMessageIds(string channel)
        {
            SpcfParamValidator.CheckIsNotNullOrEmptyString(channel, "channel");
            // Always returns a new list, empty when the channel is unknown.
            SpcfCollection<string> messages = SpcfArrayList<object>.CreateInstance<string>();
            SpcfList<HistoryEntry> history = mChannelHistory.GetItem(channel);

            if (null != history)
            {
                foreach (HistoryEntry entry in history)
                {
                    messages.Add(entry.mMessageId);
                }
            }

            return messages;
        }

        // The only reason getDeliveredMessageId(s) exists is for backwards compatibility
        // Returns all delivered messages, or empty list if we can create a list, otherwise throws.
        public virtual SpcfCollection<string> GetDeliveredMessageIds(string channel)
        {
            SpcfCollection<string> allMessages = GetAllMessageIds(channel);
            SpcfCollection<string> deliveredOnly = SpcfArrayList<object>.CreateInstance<string>();
            foreach (string msgId in allMessages)
            {
                // Each id is looked up again with GetMessage, so the status of the first entry
                // with that id decides.
                if (GetMessage(channel, msgId).Status == HistoryEntry.MessageHistoryStatus.DELIVERED)
                {
                    deliveredOnly.Add(msgId);
                }
            }
            return deliveredOnly;
        }

        // Returns the complete history data for the given channel.
        public virtual SpcfList<HistoryEntry> GetChannelHistoryData(string channel)
        {
            SpcfParamValidator.CheckIsNotNullOrEmptyString(channel, "channel");
            // Returns null for an unknown channel; otherwise the stored list itself, so changes to
            // it change this history without marking it dirty.
            return mChannelHistory.GetItem(channel);
        }

        // Removes a message from the message history for a given channel.
        public virtual void RemoveMessage(string channel, string messageId)
        {
            SpcfParamValidator.CheckIsNotNullOrEmptyString(channel, "channel");
            SpcfParamValidator.CheckIsNotNullOrEmptyString(messageId, "messageId");
            HistoryEntry entry = GetMessage(channel, messageId);
            if (null != entry)
            {
                SpcfList<HistoryEntry> history = mChannelHistory.GetItem(channel);
                // Removes the entry found by id and marks the channel dirty; an unknown id changes
                // nothing.
                history.Remove(entry);
                MarkDirty(DomainName, OwnerID, channel);
            }
        }

        // Clears all message history for a given channel.
        public virtual void ClearChannel(string channel)
        {
            SpcfParamValidator.CheckIsNotNullOrEmptyString(channel, "channel");
            SpcfList<HistoryEntry> history = mChannelHistory.GetItem(channel);

            if (null != history)
            {
                // The channel key stays in the map with an empty list, so it still appears in
                // AllChannelNameList.
                history.Clear();
                MarkDirty(DomainName, OwnerID, channel);
            }
        }

        // Clears all message history for all channels.
        public virtual void ClearAll()
        {
            // ClearChannel empties lists but removes no keys, so the key collection is not changed
            // while it is iterated.
            SpcfCollection<string> keys = mChannelHistory.KeyList;

            foreach (string key in keys)
            {
                ClearChannel(key);
            }
        }

        public static SpcfCollection<string> DomainList
        {
            get
            {
                lock (mDomainHistories)
                {
                    return mDomainHistories.KeyList;
                }
            }
        }

        // The domain name associated with this history.
        public virtual string DomainName
        {
            get { return mDomainName; }
        }

        public virtual string OwnerID
        {
            get { return mOwnerID; }
        }

        // Returns all message ids for all channels.
        public virtual SpcfList<string> AllMessageIdList
        {
            get
            {
                SpcfList<string> idList = SpcfArrayList<object>.CreateInstance<string>();

                // Ids are appended channel by channel; an id present in two channels appears
                // twice.
                foreach (string channelName in mChannelHistory.KeyList)
                {
                    idList.AddAll(GetAllMessageIds(channelName));
                }

                return idList;
            }
        }

        // Gets a collection containing the channel names from this message history.
        public virtual SpcfCollection<string> AllChannelNameList
        {
            get
            {
                SpcfList<string> channelNames = SpcfArrayList<object>.CreateInstance<string>();

                foreach (string channelName in mChannelHistory.KeyList)
                {
                    channelNames.Add(channelName);
                }

                return channelNames;
            }
        }
    }
}
