using System.Collections.Generic;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Portability.Util;
using Intuit.Spc.Oip.Messaging.Client.Externalapi;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Types;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Sort
{
    /// <summary>
    /// Sorts messages by higher priority first, then by earlier start date, then by message id.
    /// </summary>
    public class ReceivedMessageComparator : ISpcfComparator<IReceivedMessage>, IComparer<IReceivedMessage>
    {
        public ReceivedMessageComparator()
        {
        }

        public virtual int Compare(IReceivedMessage a0, IReceivedMessage a1)
        {
            PriorityEnum a0priority = a0.DeliveryDescription.Priority;
            PriorityEnum a1priority = a1.DeliveryDescription.Priority;
            // The arguments are swapped, so a larger priority value sorts earlier.
            int strategyResult = a1priority.CompareTo(a0priority);
            if (strategyResult == 0)
            {
                SpcfCalendar a0time = a0.DeliveryDescription.StartDate;
                SpcfCalendar a1time = a1.DeliveryDescription.StartDate;
                strategyResult = a0time.CompareTo(a1time);
            }

            // Messages that tie are ordered by message id, so only messages with the same id
            // compare as equal.
            if (strategyResult == 0)
            {
                strategyResult = string.CompareOrdinal(a0.MessageId, a1.MessageId);
            }

            return strategyResult;
        }
    }
}
