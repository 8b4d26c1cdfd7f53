/*
 * Base class for queued jobs. Each instance gets a generated internal id when it is constructed
 * and starts with the "new" status. It also holds a status string and a queue date, which callers
 * or subclasses set. Two jobs count as equal when their JobId values match, whatever their other
 * state.
 */
using System;
using Intuit.Spc.Foundations.Portability.Util;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Util;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Listener;
using Intuit.Spc.Foundations.Primary.Logging;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Job 
{
	public abstract class AbstractJob 
	{
		private static SpcfLogger logger = SpcfLogManager.GetLogger(typeof(AbstractJob));
		
		public const String STATUS_NEW = "new";
		public const String STATUS_PENDING = "pending";
		public const String STATUS_COMPLETE = "complete";
		public const String STATUS_CANCELLED = "cancelled";
		public const String STATUS_ERROR = "error";
		
		protected String mJobId;
		protected SpcfCalendar mQueueDate;
		protected String mJobStatus = STATUS_NEW;
		
		public AbstractJob () {
			mJobId = StringUtil.GenerateInternalId();
		}

		/// <summary>
		/// When the argument is not a job, this falls back to the base object comparison.
		/// </summary>
		public override bool Equals(Object obj) {
			if (obj is AbstractJob) {
				return ((AbstractJob)obj).JobId.Equals(JobId);
			}
			return base.Equals(obj);
		}

		#region -- Properties --

		public virtual String JobId {
			get {
				return mJobId;
			}
			set {
				mJobId = value;
			}
		}

		public virtual String JobStatus {
			get {
				return mJobStatus;
			}
			set {
				mJobStatus = value;
			}
		}
		
		public virtual SpcfCalendar QueueDate {
			get {
				return mQueueDate;
			}
			set {
				mQueueDate = value;
			}
		}
		
		/// <summary>
		/// Each read creates a new empty listener, so callers never share one instance.
		/// </summary>
		public virtual IApiCallListener DefaultListener {
			get {
				return new ApiCallEmptyListener();
			}
		}
		#endregion
	}
}
