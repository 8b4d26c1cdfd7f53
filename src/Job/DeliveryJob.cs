/*
 * Holds one batch of outgoing messages as a guaranteed job, tracking how many times it has been
 * sent, its client context and the responses for each message. Callers count attempts with
 * AddSendAttempt. Once the batch is accepted, HandleAcceptedEvent gives every message an ACCEPTED
 * response and returns the job to pending with a zero attempt count. The job's Priority is the
 * highest priority among its messages, and never lower than LOW.
 */
#region Namespace Declarations

using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Portability.Util;
using Intuit.Spc.Foundations.Primary.Logging;
using Intuit.Spc.Oip.Messaging.Client.Externalapi;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Listener;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Types;

#endregion

namespace Intuit.Spc.Oip.Messaging.Client.Core.Job
{
	/// <summary>
	/// DeliveryJob Class
	/// Key Classes and Interfaces:
	/// <see cref="GuaranteedJob"/>
	///
	/// ===================================================================================
	/// Details:
	/// <p>  
	/// A message delivery job contains message payload as well as message delivery 
	/// directives with a priority associated with the whole job. The job's priority 
	/// returns the highest priority in the job.
	/// </p>
	/// </summary>
	public class DeliveryJob : GuaranteedJob
	{
		#region Constructors

		public DeliveryJob (string oipBrokerId) : base (oipBrokerId) {}
		
		#endregion

		#region DeliveryJob Methods
		
		public virtual void AddSendAttempt()
		{
			mSendAttempts++;
		}

		public virtual void _setSendAttempts (int val)
		{
			mSendAttempts = val;
		}
		
		/// <summary>
		/// Replaces any earlier responses instead of adding to them, so a repeated acceptance still
		/// yields exactly one ACCEPTED response per message; for example, three messages give three
		/// responses. Attempts restart at zero, the status goes back to pending and the queue date
		/// becomes a fresh calendar from the factory.
		/// </summary>
		public virtual void HandleAcceptedEvent()
		{
			mResponses = SpcfArrayList<MessageResponseImpl>.CreateInstance();
			MessageResponseEnum acceptedEnum = MessageResponseEnum.ACCEPTED;
			// Each element must be a SendableMessageImpl, because the foreach casts every item to
			// that type.
			foreach (SendableMessageImpl m in Messages) 
			{
				MessageResponseImpl resp = new MessageResponseImpl (m.MessageId, acceptedEnum);
				mResponses.Add (resp);
			}
			mSendAttempts = 0;
			mJobStatus = STATUS_PENDING;
			mQueueDate = SpcfFactory.Instance.CreateCalendar();
		}
		

		
		/// <summary>
		/// Scans the messages in order and stops at the first one whose id matches; a null message
		/// collection yields false.
		/// </summary>
		public virtual bool ContainsMessage (string messageId)
		{
			bool result = false;
			if (Messages != null) 
			{
				ISpcfIterator<ISendableMessage> iter = Messages.Iterator;
				while (iter.HasNext() && !result)
				{
					SendableMessageImpl smi = (SendableMessageImpl) iter.Next();
					if (smi.MessageId.Equals (messageId)) 
					{
						result = true;
					}
				}
			}
			return result;
		}
		
		/// <summary>
		/// Returns the stored collection itself, which stays null until HandleAcceptedEvent or
		/// Utc_setMessageResponses has run.
		/// </summary>
		public virtual SpcfCollection<MessageResponseImpl> _getMessageResponseCollection()
		{
			return mResponses;
		}

		public virtual void Utc_setMessageResponses (
			SpcfCollection<MessageResponseImpl> responses)
		{
			mResponses = responses;
		}
		
		/// <summary>
		/// Builds a pending job with no client context and msgCount test messages, each given test
		/// delivery directives; a msgCount of 0 gives an empty list, so Priority reports LOW.
		/// </summary>
		public static DeliveryJob GenerateTestInstance (string oipBrokerId, int msgCount)
		{
			DeliveryJob result = new DeliveryJob (oipBrokerId);
			result.ClientContext = null;
			result.JobStatus = STATUS_PENDING;
			SpcfList<ISendableMessage> messages = SpcfArrayList<ISendableMessage>.CreateInstance();
			for (int i=0;i<msgCount;i++) 
			{
				SendableMessageImpl msg = SendableMessageImpl.GenerateTestInstance();
				msg.DeliveryDirectivesObject = DeliveryDirectivesImpl.GenerateTestInstance();
				messages.Add (msg);
			}
			result.Messages = messages;
			result.QueueDate = SpcfCalendar.Now;
			return result;
		}

		#endregion
		
		#region ExchangeJob Properties

		public virtual SpcfCollection<ISendableMessage> Messages
		{
			get
			{
				return mMessages;
			}
			set
			{
				mMessages = value;
			}
		}
		
		public virtual IClientContext ClientContext
		{
			get 
			{
				return mClientContext;
			}
			set 
			{
				mClientContext = value;
			}
		}

		public virtual int SendAttempts
		{
			get
			{
				return mSendAttempts;
			}
		}

		/// <summary>
		/// Starts at LOW and keeps any message priority that compares higher, so the result is the
		/// greatest priority present but never below LOW; for example, a job with no messages, or
		/// with only LOW messages, gives LOW.
		/// </summary>
		public virtual PriorityEnum Priority
		{
			get
			{
				PriorityEnum result = PriorityEnum.LOW;
				foreach (ISendableMessage sendMsg in mMessages) 
				{
					PriorityEnum priority = sendMsg.DeliveryDirectives.Priority;
					if (result.CompareTo (priority) < 0)
						result = priority;
				}
				return result;
			}
		}
		
		/// <summary>
		/// Creates a new listener on each read instead of sharing one.
		/// </summary>
		public override IApiCallListener DefaultListener 
		{
			get 
			{
				return new SendMessagesEmptyListener();
			}
		}
		#endregion

		#region Variables

		/// <value> Request reference </value>
		private SpcfCollection<ISendableMessage> mMessages;
		
		/// <value> Message request context information. </value>
		private IClientContext mClientContext;

		/// <value> Number of attempts to send job.</value>
		private int mSendAttempts;

		/// <value> Responses set when the job is accepted. </value>
		private SpcfCollection<MessageResponseImpl> mResponses;

		/// <value> logger </value>
		private static SpcfLogger logger = 
			SpcfLogManager.GetLogger (typeof (DeliveryJob));
		
		private System.Exception mException;
		
		#endregion
	}
}
