/*
 * Snapshots a client context into a serializable map of string keys to string values, and rebuilds
 * a new context from that map whenever ClientContext is read.
 */
using System;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Oip.Messaging.Client.Externalapi;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Impl;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Persistence
{
    [Serializable]
    public class ClientContextPersistence : Persistable
    {
        private const long serialVersionUID = 6608003646897871998L;

        /// <summary>
        /// Stays null when the source context's KeyList returned null; the getter then returns an
        /// empty context.
        /// </summary>
        private SpcfHashMap<Object, Object> mContext;

        public ClientContextPersistence(IClientContext clientContext)
        {
	        SpcfParamValidator.CheckIsNotNull(clientContext, "ClientContext cannot be null");

	        SpcfCollection<String> keyList = clientContext.KeyList();
	        if (keyList != null)
	        {
		        mContext = SpcfFactory.Instance.CreateHashMap<Object, Object>();

		        ISpcfIterator<String> it = keyList.Iterator;

		        while (it.HasNext())
                {
			        String key = it.Next();
			        String value = clientContext.Get(key);
			        // Keys and values are stored as objects; the getter casts both back to String.
			        mContext.Add(key, value);
		        }
            }
        }

        public virtual void PreSerialize()
        {
            // empty
        }

        public virtual void PostSerialize()
        {
            // empty
        }
        virtual public IClientContext ClientContext
        {
            get
            {
		        // A fresh SimpleClientContext is built on every access, with each entry set using
		        // the type "string"; a null or empty map gives a context with no entries.
		        SimpleClientContext context = new SimpleClientContext();

		        if (mContext != null)
		        {
			        SpcfCollection<Object> keyList=mContext.KeyList;
			        ISpcfIterator<Object> keyIt = keyList.Iterator;
			        if (keyIt != null)
			        {
				        while (keyIt.HasNext())
				        {
					        String key=(String)keyIt.Next();
					        String value=(String)mContext.GetItem(key);
					        context.Set(key, value,"string");
				        }
			        }
                }

		        return context;
            }
            
        }
    }

}
