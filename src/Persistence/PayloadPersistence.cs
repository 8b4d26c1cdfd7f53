using System;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Persistence
{
	using Intuit.Spc.Foundations.Portability;
	using Intuit.Spc.Foundations.Portability.Collections;


	/// <summary>
	/// This class defines the payload persistence mechanism for 
	/// storing payload instances which have been named and stored
	/// on disk. It is used internally by this software and no public
	/// interface is provided.
	/// </summary>
	[Serializable]
	public class PayloadPersistence : Persistable
	{
        private const long serialVersionUID = 3216628102300858263L;
        protected byte[] mByteArrayContent;
        protected SpcfMap<string, string> mPropertyMap;

        /// <summary>
        /// This non-serializable flag is used to verify that the object
        /// construction was logically completed, and thus the payload serialized
        /// is a complete copy of payload state. This is more of a design constraint
        /// and is not applicable to the runtime of this class </summary>
        [NonSerialized]
        private bool mInitialized = false;

        /// <summary>
        /// This constructor copies the payload from a PayloadImpl instance to
        /// a newly created PayloadPersistence object instance.
        /// </summary>
        /// <param name="payload"> payload object </param>
        internal PayloadPersistence(PayloadImpl payload)
        {
            // Throws for a null payload or one that fails its submission checks, so only valid
            // payloads are captured.
            SpcfParamValidator.CheckIsNotNull(payload, "payload");
            payload.AssertIsSubmittable();
            // Stores the payload's content array and property map as returned, with no copy made
            // here.
            mByteArrayContent = payload.PayloadContent;
            mPropertyMap = payload.Properties;
            mInitialized = true;
        }

        /// <summary>
        /// Empty constructor required by encoder/decoders
        /// </summary>
        internal PayloadPersistence()
        {
        }

        /// <summary>
        /// After the constructor is called, we need to verify that the object was
        /// properly initialized </summary>
        /// <returns> true if initialized, false otherwise </returns>
        private bool IsInitialized()
        {
            // False after the empty constructor until PostSerialize runs. Because the flag is not
            // serialized, a deserialized object also reads false until PostSerialize runs.
            return mInitialized;
        }

        /// <summary>
        /// Not used in this implementation </summary>
        public virtual void PreSerialize()
        {
        }

        /// <summary>
        /// The post serialization verification step of the object is complete </summary>
        public virtual void PostSerialize()
        {
            mInitialized = true;
        }


        /// <summary>
        /// Returns the equivalent <code>PayloadImpl</code> object represented by the state of
        /// the current persistence object.  This is used to restore the state of an
        /// object from persisted state. </summary>
        /// <returns> the payload of this message or null if no payload is defined </returns>
        public virtual PayloadImpl PayloadImplObject
        {
            get
            {
                // Throws instead of rebuilding from a snapshot that was never completed.
                SpcfParamValidator.CheckIsTrue(IsInitialized(), "isInitialized : getPayloadImpl");
                try
                {
                    PayloadImpl payload = new PayloadImpl();
                    payload.PayloadBytes = mByteArrayContent;
                    payload._setProperties(mPropertyMap);
                    return payload;
                }
                catch (System.Exception)
                {
                    // Any failure while rebuilding the payload yields null instead of an
                    // exception.
                    return null;
                }
            }
        }

	}
}
