using Intuit.Spc.Oip.Messaging.Client.Core.Job;
using Intuit.Spc.Oip.Messaging.Client.Externalapi;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Portability.Util;
using System;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Persistence
{

    /// <summary>
    /// The persisted version of the DeliveryJob object.
    /// <para>
    /// Classes of this type are typically created in a threadsafe fashion using the Exclusion
    /// such as: <seealso cref="Exclusion"/>
    /// </para>
    /// </summary>
    /// <seealso cref= Intuit.Spc.Oip.Messaging.Client.Core.Job.DeliveryJob </seealso>
    [Serializable]
    public class DeliveryJobPersistence : Persistable
    {
        /// <summary>
        /// Fixed serialization version identifier; keep it unchanged unless saved job files should
        /// stop loading.
        /// </summary>
        private const long serialVersionUID = 8473775807291662257L;


        private string mJobId;
        private ClientContextPersistence mClientContext;
        private SpcfCollection<SendableMessagePersistence> mMessages;
        private SpcfCollection<MessageResponsePersistence> mResponses;
        private SpcfCalendar mQueueDate;
        private string mJobStatus;
        private int mSendAttempts;
        private string mOipBrokerId;
        private bool mHasBeenAbandoned;

        /// <summary>
        /// Transient - initializes to false on deserialize
        /// </summary>
        [NonSerialized]
        private bool mIsInitialized;

        /// <summary>
        /// Primary constructor for class.
        /// <para>
        /// Following this constructor, <seealso cref="PreSerialize()"/> <i><b>SHOULD</b></i>  be
        /// invoked prior to serializing the object. In addition,
        /// <seealso cref="Persistable.PostSerialize()"/> <i><b>SHOULD</b></i>  be invoked after serialization.
        /// </para>
        /// </summary>
        /// <param name="job"> </param>
        /// <exception cref="OIPClientPersistenceException"> </exception>
        public DeliveryJobPersistence(DeliveryJob job)
        {

            // Throws before any field is copied, so a null job never yields a half-built
            // persistence object.
            SpcfParamValidator.CheckIsNotNull(job, "job");

            // Copy every one of the member variables
            mJobId = job.JobId;
            // Scalar fields are copied directly; the calendar and strings are shared with the job
            // rather than cloned here.
            mOipBrokerId = job.OipBrokerId;
            mQueueDate = job.QueueDate;
            mJobStatus = job.JobStatus;
            mSendAttempts = job.SendAttempts;
            mHasBeenAbandoned = job.HasBeenAbandoned;

            // Copy ClientContext
            IClientContext clientContext = job.ClientContext;
            // A job without a client context leaves mClientContext null, and DeliveryJobObject
            // then skips setting one.
            if (clientContext != null)
            {
                mClientContext = new ClientContextPersistence(clientContext);
            }

            // Copy collection of SendableMessages
            SpcfCollection<ISendableMessage> messages = job.Messages;
            if (messages != null)
            {
                // Created only when the job has a message collection, so a null collection stays
                // null and an empty one stays empty after reload.
                mMessages = SpcfArrayList<object>.CreateInstance<SendableMessagePersistence>();

                // Every message must be a SendableMessageImpl; any other ISendableMessage makes
                // the cast throw InvalidCastException.
                foreach (ISendableMessage msg in messages)
                {
                    // cast it to the concrete
                    SendableMessageImpl smi = (SendableMessageImpl) msg;

                    // Check it's valid - throws a runtime exception on error
                    smi.AssertIsSubmittable();

                    // Messages are validated before wrapping, so a job holding one message that is
                    // not submittable cannot be persisted at all.
                    SendableMessagePersistence smp = new SendableMessagePersistence(smi);
                    bool b = mMessages.Add(smp);
                    // A rejected Add aborts the whole conversion rather than saving a job with
                    // fewer messages.
                    if (!b)
                    {
                        throw new OIPClientPersistenceException("Failure to add SendableMessagePersistence to Collection");
                    }
                }
            }

            // Copy responses
            SpcfCollection<MessageResponseImpl> raw = job._getMessageResponseCollection();
            // Responses are read through the job's raw collection accessor so the concrete
            // MessageResponseImpl items can be wrapped.
            if (raw != null)
            {
                mResponses = SpcfArrayList<object>.CreateInstance<MessageResponsePersistence>();

                foreach (MessageResponseImpl mri in raw)
                {
                    MessageResponsePersistence mrp = new MessageResponsePersistence(mri);
                    bool b = mResponses.Add(mrp);
                    if (!b)
                    {
                        throw new OIPClientPersistenceException("Failure to add MessageResponseImpl to Collection");
                    }
                }
            }


            // Marks the object usable; DeliveryJobObject refuses to rebuild a job until this flag
            // is set.
            Initialized = true;
        }

        /// <summary>
        /// For implementations requiring the persistence subclasses to implement this
        /// method to build their own "state".
        /// </summary>
        public virtual void PreSerialize()
        {
            // Each child gets its PreSerialize in turn; null children and collections are skipped.
            if (mClientContext != null)
            {
                mClientContext.PreSerialize();
            }

            if (mMessages != null)
            {
                foreach (SendableMessagePersistence smp in mMessages)
                {
                    smp.PreSerialize();
                }
            }

            if (mResponses != null)
            {
                foreach (MessageResponsePersistence mrp in mResponses)
                {
                    mrp.PreSerialize();
                }
            }

        }

        /// <summary>
        /// Implementations requiring the persistence subclasses to implement this method
        /// to destroy "state", if any, built by the matching <code> preSerialize( )</code> method
        /// <para>
        /// At class creation time, the expectation is that the PostSerialize would typically
        /// be after the serialization of an object.
        /// </para>
        /// </summary>
        public virtual void PostSerialize()
        {
            // Mirrors PreSerialize over the same children, in the same order.
            if (mClientContext != null)
            {
                mClientContext.PostSerialize();
            }

            if (mMessages != null)
            {
                foreach (SendableMessagePersistence smp in mMessages)
                {
                    smp.PostSerialize();
                }
            }

            if (mResponses != null)
            {
                foreach (MessageResponsePersistence mrp in mResponses)
                {
                    mrp.PostSerialize();
                }
            }

            // mIsInitialized is not serialized and reads false after deserialization, so this call
            // is what makes a loaded object usable again.
            Initialized = true;
        }

        public virtual bool IsInitialized()
        {
            return mIsInitialized;
        }


        /// <summary>
        /// Checks every message without building anything; a null message collection throws here,
        /// unlike in the constructor.
        /// </summary>
        public static void AssertIsPersistable(DeliveryJob job)
        {
            SpcfCollection<ISendableMessage> messages = job.Messages;

            foreach (ISendableMessage msg in messages)
            {
                // cast it to the concrete
                SendableMessageImpl smi = (SendableMessageImpl) msg;
                SendableMessagePersistence.AssertIsPersistable(smi);
            }
        }

        /// <summary>
        /// Returns a DeliveryJob object consistent with the the data managed by the
        /// persistence object. This is a deep copy of all collections.
        /// </summary>
        /// <returns> A DeliveryJob that represents information contained herein. </returns>
        /// <exception cref="OIPClientPersistenceException"> </exception>
        public virtual DeliveryJob DeliveryJobObject
        {
            get
            {
                // Throws unless the constructor ran or PostSerialize was called after loading.
                SpcfParamValidator.CheckIsTrue(IsInitialized(), "isInitialized : getDeliveryJob");

                // The broker id must go through the constructor; the other fields are set
                // afterwards.
                DeliveryJob job = new DeliveryJob(mOipBrokerId);


                job.JobId = mJobId;
                job.QueueDate = mQueueDate;
                job.JobStatus = mJobStatus;
                job.HasBeenAbandoned = mHasBeenAbandoned;
                // Send attempts are restored through a dedicated setter so the retry count
                // survives a reload.
                job._setSendAttempts(mSendAttempts);

                if (mClientContext != null)
                {
                    job.ClientContext = mClientContext.ClientContext;
                }

                // Null entries are dropped, and messages are checked again so a stored job with an
                // invalid message fails here.
                SpcfCollection<ISendableMessage> newMsgs = SpcfArrayList<object>.CreateInstance<ISendableMessage>();

                if (mMessages != null)
                {
                    foreach (SendableMessagePersistence smp in mMessages)
                    {
                        if (smp != null)
                        {
                            SendableMessageImpl smi = smp.SendableMessageImplObject;

                            // Check it's valid - throws a runtime exception on error
                            smi.AssertIsSubmittable();

                            bool b = newMsgs.Add(smi);
                            if (!b)
                            {
                                throw new OIPClientPersistenceException("Failure to add SendableMessageImpl to Collection");
                            }
                        }

                    }
                    // Assigned only when messages were stored, so a job saved without a collection
                    // keeps the DeliveryJob default.
                    job.Messages = newMsgs;
                }


                SpcfCollection<MessageResponseImpl> newMrs = SpcfArrayList<object>.CreateInstance<MessageResponseImpl>();


                if (mResponses != null)
                {
                    foreach (MessageResponsePersistence mrp in mResponses)
                    {
                        if (mrp != null)
                        {
                            MessageResponseImpl smi = mrp.MessageResponseImplObject;

                            bool b = newMrs.Add(smi);
                            if (!b)
                            {
                                throw new OIPClientPersistenceException("Failure to add MessageResponseImpl to Collection");
                            }
                        }
                    }

                    // As with messages, responses are replaced only when a response collection was
                    // stored.
                    job.Utc_setMessageResponses(newMrs);
                }

                return job;
            }
        }

        /// <summary>
        /// Write-only flag; read it through IsInitialized().
        /// </summary>
        public virtual bool Initialized
        {
            set
            {
                this.mIsInitialized = value;
            }
        }
    }
}
