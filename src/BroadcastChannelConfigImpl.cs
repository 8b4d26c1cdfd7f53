/*
 * Holds the settings of a broadcast channel, which are a related product list and a polling
 * frequency, on top of the shared channel settings of the base class. The constructor sets the
 * channel type to broadcast. AssertIsSubmittable runs the base checks and then requires a positive
 * polling frequency.
 */
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Oip.Messaging.Client.Externalapi;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Types;

namespace Intuit.Spc.Oip.Messaging.Client.Core
{
    public class BroadcastChannelConfigImpl : AbstractChannelConfigImpl, IBroadcastChannelConfig, IChannelConfig
    {

        protected SpcfList<IProduct> mProductList;
        /// <summary>
        /// Defaults to 86400, so a config whose frequency is never set passes the check in
        /// AssertIsSubmittable, while 0 or any negative value set later makes that check throw.
        /// </summary>
        protected long mPollingFrequency = 86400L;

        public BroadcastChannelConfigImpl()
        {
            this.mChannelType = ChannelTypeEnum.BROADCAST;
        }

        /// <summary>
        /// The base checks run first; then the polling frequency must be greater than 0.
        /// </summary>
        public override void AssertIsSubmittable()
        {
            base.AssertIsSubmittable();

            if (mPollingFrequency <= 0)
            {
                string err = "Channel default polling frequency value " + mPollingFrequency + " must be greater than 0.";

                throw new InvalidParameterException(err, "IBroadcastChannelConfig.PollingFrequency");
            }
        }

        /// <summary>
        /// No check is made on this list, so it stays null until a caller sets it.
        /// </summary>
        public virtual SpcfList<IProduct> RelatedProductList
        {
            get { return mProductList; }
            set { this.mProductList = value; }
        }

        public virtual long PollingFrequency
        {
            get { return mPollingFrequency; }
            set { this.mPollingFrequency = value; }
        }
    }
}
