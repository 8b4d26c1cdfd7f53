/*
 * Carries the inputs and results of a message-fetching job. The inputs are the client context, the
 * per-channel requests, a two-phase delivery flag and a limit. The outputs are the response or an
 * exception. The class only stores these values: it neither runs the fetch nor checks any of them.
 */
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Primary.Logging;
using Intuit.Spc.Oip.Messaging.Client.Externalapi;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Job
{
    public class GetMessagesJob : AbstractJob
    {

        private static SpcfLogger logger = SpcfLogManager.GetLogger(typeof(GetMessagesJob));

        private IClientContext mClientContext;

        private SpcfList<IChannelMessagesRequest> mChannelRequests;
        private bool mTwoPhaseDelivery;
        private IGetMessagesResponse mResponse;

        private System.Exception mException;


        /// <summary>
        /// Starts at -1 until set, and this class attaches no meaning to any particular value.
        /// </summary>
        private int limit = -1;


        public GetMessagesJob()
        {

        }

        public virtual bool IsTwoPhaseDelivery()
        {
            return mTwoPhaseDelivery;
        }

        public virtual int Limit
        {
            get { return limit; }
            set { this.limit = value; }
        }

        public virtual SpcfList<IChannelMessagesRequest> ChannelRequests
        {
            get { return mChannelRequests; }
            set { this.mChannelRequests = value; }
        }

        public virtual IClientContext ClientContext
        {
            get { return mClientContext; }
            set { this.mClientContext = value; }
        }

        /// <summary>
        /// This property is write-only, and the value is read back through IsTwoPhaseDelivery.
        /// </summary>
        public virtual bool TwoPhaseDelivery
        {
            set { this.mTwoPhaseDelivery = value; }
        }

        public virtual System.Exception Exception
        {
            get { return mException; }
            set { this.mException = value; }
        }

        public virtual IGetMessagesResponse Response
        {
            get { return mResponse; }
            set { this.mResponse = value; }
        }
    }
}
