/*
 * Serializable snapshot of a sendable message, holding its id, its state as an int, its bundle id,
 * and persistence forms of its payload and delivery directives. The constructor validates the
 * message before copying it. PostSerialize marks the snapshot initialized again and finishes the
 * stored directives and payload. SendableMessageImplObject requires the initialized flag and
 * rebuilds a new message that it validates before returning.
 */
using System;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Oip.Messaging.Client.Core;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Persistence
{
    [Serializable]
    internal class SendableMessagePersistence : Persistable
    {
        private const long serialVersionUID = 608599013125016887L;
        protected string mMessageId;
        protected PayloadPersistence mPayload;
        protected int mCurrentState;
        protected string mBundleId;
        protected DeliveryDirectivesPersistence mDeliveryDirectives;
        private bool mIsInitialized = false;

        public SendableMessagePersistence(SendableMessageImpl msg)
        {
            SpcfParamValidator.CheckIsNotNull(msg, "msg");
            // Validation runs before anything is copied, so an invalid message throws and no
            // snapshot is built.
            msg.AssertIsSubmittable();
            this.mMessageId = msg.MessageId;
            if (msg.Payload != null)
            {
                this.mPayload = new PayloadPersistence((PayloadImpl)msg.Payload);
            }
            else
            {
                this.mPayload = null;
            }

            // The state is kept in its int form and restored through _setCurrentState when the
            // message is rebuilt.
            this.mCurrentState = msg._getCurrentState();
            this.mBundleId = msg.BundleId;
            if (msg.DeliveryDirectives != null)
            {
                this.mDeliveryDirectives = new DeliveryDirectivesPersistence((DeliveryDirectivesImpl)msg.DeliveryDirectives);
            }
            else
            {
                this.mDeliveryDirectives = null;
            }

            // Going through the Initialized setter also checks that the copied message id is
            // non-empty.
            this.Initialized = true;
        }

        public virtual void PreSerialize()
        {
        }

        /// <summary>
        /// After deserialization this marks the object initialized again, which in turn requires a
        /// non-empty message id, and then finishes the directives and payload that were stored.
        /// </summary>
        public virtual void PostSerialize()
        {
            this.Initialized = true;
            if (this.mDeliveryDirectives != null)
            {
                this.mDeliveryDirectives.PostSerialize();
            }

            if (this.mPayload != null)
            {
                this.mPayload.PostSerialize();
            }
        }

        public virtual bool IsInitialized()
        {
            return this.mIsInitialized;
        }

        /// <summary>
        /// Stricter than the constructor, because it also rejects a message with no delivery
        /// directives, which the constructor would store as null.
        /// </summary>
        public static void AssertIsPersistable(SendableMessageImpl msg)
        {
            msg.AssertIsSubmittable();
            if (msg.DeliveryDirectives == null)
            {
                throw new InvalidParameterException("DeliveryDirectives cannot be null");
            }
        }

        public virtual SendableMessageImpl SendableMessageImplObject
        {
            get
            {
                // Throws when the snapshot was never marked initialized.
                SpcfParamValidator.CheckIsTrue(this.IsInitialized(), "isInitialized : getSendableMessageImpl");
                SendableMessageImpl output = new SendableMessageImpl();
                output.BundleId = this.mBundleId;
                output.MessageId = this.mMessageId;
                output._setCurrentState(this.mCurrentState);
                if (this.mDeliveryDirectives != null)
                {
                    output.DeliveryDirectivesObject = this.mDeliveryDirectives.DeliveryDirectives;
                }

                if (this.mPayload != null)
                {
                    output.SetPayload(this.mPayload.PayloadImplObject, "unused-string");
                }

                // The rebuilt message goes through the same check as at construction, so stored
                // fields that no longer pass make this getter throw.
                output.AssertIsSubmittable();
                return output;
            }
        }

        protected virtual bool Initialized
        {
            set
            {
                this.mIsInitialized = value;
                if (this.mIsInitialized)
                {
                    // Reads Length on the message id, so a null id throws on that access, and an
                    // empty id fails the positive-length check.
                    SpcfParamValidator.CheckIsPositive(this.mMessageId.Length, "mMessageId.Length : setInitialized");
                }
            }
        }
    }
}
