/*
 * Gives static Put and Get access to per-thread named values, handing the actual storage to one
 * lazily created ThreadLocalStoreSpecific.
 */
using Intuit.Spc.Foundations.Primary.Logging;
using Intuit.Spc.Oip.Messaging.Client.Core.Tls;
using Intuit.Spc.Oip.Messaging.Client.Externalapi;
using System;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Tls
{
    public abstract class ThreadLocalStore
    {
        private static SpcfLogger logger = SpcfLogManager.GetLogger(typeof(ThreadLocalStore));

        /// <summary>
        /// Null until the first Put or Get; Instance() returns a new object on every call, so this
        /// cache is what keeps a single store in use.
        /// </summary>
        protected static ThreadLocalStore sInstance = null;

        public ThreadLocalStore()
        {
            // empty
        }

        protected abstract object GetInternal(String objectName);

        protected abstract void PutInternal(String objectName, Object obj);

        protected static ThreadLocalStore Instance()
        {
            return new ThreadLocalStoreSpecific();
        }

        ///<summary> Sets the object in thread local storage, updating the value if the objectName already exists.</summary>
        public static void Put(String objectName, Object obj)
        {
            if (sInstance == null)
            {
                sInstance = Instance();
            }
            sInstance.PutInternal(objectName, obj);
        }

        ///<summary>
        /// Gets the data in thread local storage
        ///</summary>
        public static Object Get(String objectName)
        {
            if (sInstance == null)
            {
                sInstance = Instance();
            }
            // Values put on one thread are not seen by Get on another.
            return sInstance.GetInternal(objectName);
        }
    }

}
