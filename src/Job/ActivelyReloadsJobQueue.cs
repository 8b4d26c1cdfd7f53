using Intuit.Spc.Foundations.Primary.Logging;
using Intuit.Spc.Foundations.Portability.Util;
using Intuit.Spc.Oip.Messaging.Client.Core.Persistence;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Job
{

	/// <summary>
	/// Initially designed 08/08. Extends InMemoryJobQueue, but actively reloads from
	/// disk if the empty queue is polled from. Reloads are throttled to a frequency of
	/// once/45 seconds.
	/// </summary>
	public class ActivelyReloadsJobQueue : InMemoryJobQueue, IJobQueue
	{
		private static SpcfLogger logger = SpcfLogManager.GetLogger(typeof(ActivelyReloadsJobQueue));

		/// <summary>
		/// Public static and mutable: changing it affects every queue at once; 45000 ms is 45
		/// seconds.
		/// </summary>
		public static long sReloadIntervalMillis = 45000;

		protected PersistenceManager mPerMan;
		protected SpcfCalendar mLastReload;

		public ActivelyReloadsJobQueue(PersistenceManager perMan)
		{
			this.mPerMan = perMan;
		}


        /// <summary>
        /// Returns the DeliveryJob at position zero. If the queue is empty, it will actively
        /// query the Persistence Directory owned by the PersistenceManager passed in the ctor for
        /// the next DeliveryJob to be processed. This has an effect of "swapping" in the next job.
        /// </summary>
        /// <returns> next DeliveryJob to be processed - may be null </returns>
        public override AbstractJob Peek()
		{
			// The job returned is what was already in memory; a job loaded below is only available
			// to the next call.
			AbstractJob j = base.Peek();
			if (j == null && ReloadAppropriate())
			{
				try
				{
					// A null job is pushed as a placeholder; Push is overridden to allow null
					// entries.
					AbstractJob dj = mPerMan.NextDeliveryJob;
					Push(dj);
					// The throttle is set only when the disk has no job, so while jobs remain each
					// empty poll loads one more.
					if (dj == null)
					{
						mLastReload = SpcfCalendar.Now;
					}
				}
				catch (PersistenceRetrievalException pre)
				{
					// A failed load is logged and mLastReload is left alone, so the next poll
					// retries at once.
					string msg = "Unable to load DeliveryJob from pDir.";
					logger.Warn(msg, pre);
				}
			}
			return j;
		}

		/// <summary>
		/// Returns and removes the DeliveryJob at position zero. If the queue is empty, it
		/// will actively query the Persistence Directory owned by the PersistenceManager
		/// passed in the ctor for the next DeliveryJob to be processed. This has an effect of
		/// "swapping" in the next job.
		/// </summary>
		/// <returns> next DeliveryJob to be processed - may be null </returns>
		public override AbstractJob Pop()
		{
			// As in Peek: the job loaded here is returned by a later Pop, not this one.
			AbstractJob j = base.Pop();
			if (j == null && ReloadAppropriate())
			{
				try
				{
					AbstractJob dj = mPerMan.NextDeliveryJob;
					Push(dj);
					if (dj == null)
					{
						mLastReload = SpcfCalendar.Now;
					}
				}
				catch (PersistenceRetrievalException pre)
				{
					string msg = "Unable to load DeliveryJob from pDir.";
					logger.Warn(msg, pre);
				}
			}
			return j;
		}


		/// <summary>
		/// Overridden to allow a dummy null instance to be added to the queue
		/// </summary>
		/// <param name="job"> to Push on the queue </param>
		public override void Push(AbstractJob job)
		{
			base.Push(job);
		}

		protected virtual bool ReloadAppropriate()
		{
			// Before any empty reload, or after ResetReloadDate, a reload is always allowed.
			if (mLastReload == null)
			{
				return true;
			}

			SpcfCalendar now = SpcfCalendar.Now;
			long interval = now.TimeInMilliseconds - mLastReload.TimeInMilliseconds;

			// A reload is allowed once at least sReloadIntervalMillis has passed, e.g. 45000 ms
			// after the last empty reload.
			if (interval >= sReloadIntervalMillis)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Clears the time of the last reload, and returns it. This enables testing of
		/// active reloading to be testable without waiting.
		/// </summary>
		/// <returns> previous date </returns>
		public virtual SpcfCalendar ResetReloadDate()
		{
			// Returns the old time so tests can restore or check it.
			SpcfCalendar last = mLastReload;
			mLastReload = null;
			return last;
		}

		public virtual SpcfCalendar LastReloadDate
		{
			get
			{
				return mLastReload;
			}
		}
	}

}
