/*
 * Serializable snapshot of a message response. It stores the source message id, the detail and the
 * response type as a string, and rebuilds a new response object from them on request. Both
 * serialization hooks are empty.
 */
using System;

using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Util;
using Intuit.Spc.Oip.Messaging.Client.Externalapi;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Types;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Util;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Persistence 
{	
	[Serializable]
	public class MessageResponsePersistence : Persistable {
		
		private const long serialVersionUID = 3225033935334476711L;
		
		//-------------------------------------------------------------
		// INSTANCE FIELDS
		//-------------------------------------------------------------
		
		private String mSourceMessageId;
		private String mResponseType;
		private String mDetail;
		
		internal MessageResponsePersistence (MessageResponseImpl msgResponse) {
			
			// Rejects a null response before any field is read.
			SpcfParamValidator.CheckIsNotNull(msgResponse,"msgResponse cannot be null");
			
			mSourceMessageId = msgResponse.SourceMessageId;
			mDetail = msgResponse.Detail;
			// Each of the five checks maps a response type to its ToString name. A type matching
			// none of them leaves the stored type null.
			if (msgResponse.Type.Equals(MessageResponseEnum.DeficientPayload)) {
				mResponseType = MessageResponseEnum.DeficientPayload.ToString();
			}
			if (msgResponse.Type.Equals(MessageResponseEnum.FailureInternalServerError)) {
				mResponseType = MessageResponseEnum.FailureInternalServerError.ToString();
			}
			if (msgResponse.Type.Equals(MessageResponseEnum.FailureMessageLost)) {
				mResponseType = MessageResponseEnum.FailureMessageLost.ToString();
			}
			if (msgResponse.Type.Equals(MessageResponseEnum.FailureMessageSentToDeadLetter)) {
				mResponseType = MessageResponseEnum.FailureMessageSentToDeadLetter.ToString();
			}
			if (msgResponse.Type.Equals(MessageResponseEnum.Success)) {
				mResponseType = MessageResponseEnum.Success.ToString();
			}
		}

		public virtual void PreSerialize() {
			
		}
		
		public virtual void PostSerialize() {
			
		}
		
		public virtual MessageResponseImpl MessageResponseImplObject
		{
			get
			{	
				// Converts the stored name back through EnumHelper. Each read returns a fresh
				// object, so changes to it do not affect this snapshot.
				MessageResponseEnum responseType = EnumHelper.ValueOfMessageResponse(mResponseType);
				MessageResponseImpl message = new MessageResponseImpl(mSourceMessageId,responseType);
				message.Detail = mDetail;
				return message;
			}
		}
		
	}
}
