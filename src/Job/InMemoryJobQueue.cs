/*
 * Keeps jobs in a first-in, first-out list and locks on that list, so Push, Pop, Peek and
 * ClearJobsOfType each run atomically against one another. Push drops nulls and duplicates and
 * stamps the queue date only on jobs it accepts; Pop and Peek return null when the queue is empty.
 */
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Portability.Reflect;
using Intuit.Spc.Foundations.Portability.Util;
using Intuit.Spc.Foundations.Primary.Logging;
using Intuit.Spc.Oip.Messaging.Client.Core.Util;
using Intuit.Spc.Oip.Messaging.Client.Externalapi;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception;
using System;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Job
{
	public class InMemoryJobQueue : IJobQueue
	{
		static private SpcfLogger logger = SpcfLogManager.GetLogger(typeof(InMemoryJobQueue));

		protected SpcfArrayList<AbstractJob> mJobQueue;

		public InMemoryJobQueue() : base()
		{
			mJobQueue = SpcfFactory.Instance.CreateArrayList<AbstractJob>();
		}

		virtual public void Push(AbstractJob job)
		{
			lock (mJobQueue)
			{
				if (job != null)
				{
					// Duplicates are found with Contains, so a job already queued keeps its first
					// position and its original QueueDate.
					if (mJobQueue.Contains(job) == false)
					{
						mJobQueue.Add(job);
						job.QueueDate = SpcfCalendar.Now;
					}
					else
					{
						logger.Trace("push() received and ignored duplicate job " + job.JobId);
					}
				}
				else
				{
					logger.Trace("push() was given a null Job. This was silently ignored.");
				}
			}
		}

		virtual public AbstractJob Pop()
		{
			AbstractJob job = null;

			lock (mJobQueue)
			{
				if (mJobQueue.Size > 0)
				{
					// Index 0 holds the oldest job, since Push appends at the end.
					job = mJobQueue.GetItem(0);
					mJobQueue.RemoveAt(0);
				}
			}

			return job;
		}

		virtual public AbstractJob Peek()
		{
			AbstractJob job = null;

			lock (mJobQueue)
			{
				if (mJobQueue.Size > 0)
				{
					job = mJobQueue.GetItem(0);
				}
			}

			return job;
		}

		virtual public int ClearJobsOfType(String className)
		{
			int numJobsCleared=0;
			SpcfArrayList<AbstractJob> deleteQueue= SpcfArrayList<object>.CreateInstance<AbstractJob>();

			lock (mJobQueue)
			{
				// Matches are gathered first and removed in a second pass, so the list is not
				// changed while it is being iterated; a null className throws here once the queue
				// holds any job.
				foreach (AbstractJob job in mJobQueue)
				{
					if (className.Equals(SpcfClass.ClassNameForObject(job)))
					{
						deleteQueue.Add(job);
					}
				}
				foreach (AbstractJob job in deleteQueue)
				{
					mJobQueue.Remove(job);
					numJobsCleared++;

				}
			}
			return numJobsCleared;
		}
		virtual public int Size
		{
			get
			{
				return mJobQueue.Size;
			}
		}
	}
}
