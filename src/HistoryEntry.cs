/*
 * Records one message id with a delivery status and the time the entry was created, checking the
 * id on construction and rendering all three values as text.
 */
using System;
using Intuit.Spc.Foundations.Exception;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Util;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Types;
using Intuit.Spc.Oip.Messaging.Client.Core.Job;

namespace Intuit.Spc.Oip.Messaging.Client.Core
{

    public class HistoryEntry
    {
        public string mMessageId;
        public MessageHistoryStatus mStatus;
        public SpcfCalendar mDateRecorded;

        public enum MessageHistoryStatus
        {
            PENDING,
            DELIVERED
        } ;

        /// <summary>
        /// Entries built from an id alone are marked DELIVERED.
        /// </summary>
        public HistoryEntry(String messageId) : this(messageId, MessageHistoryStatus.DELIVERED)
        {

        }

        public HistoryEntry(String messageId, MessageHistoryStatus status)
        {

	        // Throws SpcfIllegalArgumentException for a null or empty id.
	        SpcfParamValidator.CheckIsNotNullOrEmptyString(messageId, "messageId");

	        mMessageId = messageId;
	        mStatus = status;
            // The timestamp is taken at construction; through the properties only DateRecorded can
            // be replaced later, while MessageId and Status have getters only.
            mDateRecorded = SpcfCalendar.Now;
        }

        public override String ToString()
        {
	        // Gives text such as "MessageId:m1,Status:PENDING,RecordDate:" followed by the
	        // calendar's own ToString output.
	        return "MessageId:" + mMessageId + ",Status:" + mStatus + ",RecordDate:" + mDateRecorded.ToString();
        }
        virtual public SpcfCalendar DateRecorded
        {
            get
            {
		        return mDateRecorded;
            }
            set
            {
		        mDateRecorded=value;
            }
        }
        virtual public String MessageId
        {
            get
            {
		        return mMessageId;
            }
        }

        virtual public MessageHistoryStatus Status
        {
            get
            {
		        return mStatus;
            }
        }
    }

}
