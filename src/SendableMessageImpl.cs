/*
 * Message that can be submitted for sending. It adds a bundle id, delivery directives and an
 * active or suspended state to the base message. The state is an int that starts as active; the
 * Suspended setter and the underscore accessors both change it, and IsSuspended reads it.
 * AssertIsSubmittable checks the message id format, then that a payload is set, then runs the
 * payload's own check.
 */
using System;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Oip.Messaging.Client.Externalapi;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Types;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Util;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Impl;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception;
using Intuit.Spc.Foundations.Primary.Logging;

namespace Intuit.Spc.Oip.Messaging.Client.Core 
{	
	public class SendableMessageImpl : MessageImpl, ISendableMessage
	{
		private static SpcfLogger logger = SpcfLogManager.GetLogger(typeof(SendableMessageImpl));
		
		public const int STATE_ACTIVE    = 1;
		public const int STATE_SUSPENDED = 2;
		
		protected String mBundleId;
		
		protected DeliveryDirectivesImpl mDeliveryDirectives;
		
		protected int mCurrentState = STATE_ACTIVE;
		
		public SendableMessageImpl()
		{

		}
		
		public SendableMessageImpl (IPayload payload) {
			
			// The cast means only PayloadImpl instances can be stored; any other IPayload
			// implementation throws InvalidCastException.
			mPayload = (PayloadImpl)payload;
			
		}
		
		public virtual bool IsSuspended()
		{
			return mCurrentState == STATE_SUSPENDED;
		}
		
		/// <summary>
		/// The second argument is ignored; this only casts and stores the payload.
		/// </summary>
		public virtual void SetPayload(IPayload payload, String unused)
		{
			
			mPayload = (PayloadImpl)payload;
			
		}
		
		public virtual void TagMessageWithPDirId(String pDirId)
		{

		}


		public virtual void AssertIsSubmittable()
		{
			if (!StringUtil.IsMessageId(mMessageId))
			{
				String msg = "The MessageId field of this message is invalid.";
				throw new InvalidParameterException(msg, "ISendableMessage.messageId");
			}
			
			if(mPayload == null){
				
				String msg = "Sendable Message must have a Payload object set before sending.";
				throw new InvalidParameterException(msg,"ISendableMessage.Payload");
			}
			mPayload.AssertIsSubmittable();

		}


		public static SendableMessageImpl GenerateTestInstance()
		{
			SendableMessageImpl message = new SendableMessageImpl();
			message.SetPayload(PayloadImpl.GenerateTestInstance(),null);
			return message;
		}

		/// <summary>
		/// Accepts any int, not just the two state constants; IsSuspended is true only when the
		/// value is 2.
		/// </summary>
		public virtual void _setCurrentState(int state)
		{
			mCurrentState = state;
		}
		
		public virtual int _getCurrentState()
		{
			return mCurrentState;
		}
		#region -- Properties --
		
		public virtual bool Suspended
		{
			set
			{
				if (value)
				{
					mCurrentState = STATE_SUSPENDED;
				}
				else
				{
					mCurrentState = STATE_ACTIVE;
				}
			}
		}
		
		public virtual String BundleId 
		{
			get 
			{
				return mBundleId;
			}
			set
			{
				mBundleId = value;
			}
		}

		/// <summary>
		/// Directives are read through the interface, but written only through the concretely typed
		/// property below, which has no getter.
		/// </summary>
		public virtual IDeliveryDirectives DeliveryDirectives 
		{
			get
			{
				return mDeliveryDirectives;
			}
		}
		
		public virtual DeliveryDirectivesImpl DeliveryDirectivesObject 
		{
			set
			{
				mDeliveryDirectives = value;
			}
		}

		#endregion
	} 
}
