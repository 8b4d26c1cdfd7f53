/*
 * Holds the channel name and an optional request context for a channel messages request, both
 * exposed through virtual read-write properties over internal fields; the parameterless
 * constructor leaves both null until the properties are set.
 */
using Intuit.Spc.Foundations.Primary.Logging;
using Intuit.Spc.Oip.Messaging.Client.Core.Tls;
using Intuit.Spc.Oip.Messaging.Client.Externalapi;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception;
using System;

namespace Intuit.Spc.Oip.Messaging.Client.Core
{

    public class ChannelMessagesRequestImpl : IChannelMessagesRequest
    {
        private static SpcfLogger logger = SpcfLogManager.GetLogger(typeof(ChannelMessagesRequestImpl));


        internal string mChannelName;
        internal IChannelRequestContext mReqContext;


        public ChannelMessagesRequestImpl()
        {
            // empty

        }

        public ChannelMessagesRequestImpl(String channelName, IChannelRequestContext context)
        {
            mChannelName = channelName;
            mReqContext = context;
        }

        public override string ToString()
        {
            // Yields the channel name with "(customContext)" appended when a context is set; for
            // example "orders" becomes "orders(customContext)", and a null name with a context
            // gives just "(customContext)".
            String rep = ChannelName;
            if (Context != null)
            {
                rep += "(customContext)";
            }

            return rep;
        }
        virtual public String ChannelName
        {
            get
            {
                return mChannelName;
            }
            set
            {
                mChannelName=value;
            }
        }

        virtual public IChannelRequestContext Context
        {
            get
            {
                return mReqContext;
            }
            set
            {
                mReqContext = value;
            }
        }
    }

}
