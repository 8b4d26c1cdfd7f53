/*
 * Tests InMemoryJobQueue and DeliveryJob. For the queue: first-in-first-out Pop and Peek, a queue
 * date stamped on Push, one hand-out per job under concurrent use, dropping of null and duplicate
 * job ids, and removal by full class name. For DeliveryJob: priority taken from its messages, the
 * reset done by HandleAcceptedEvent, and message id lookup. JobWithPriorities builds jobs whose
 * only messages carry the given priorities.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Oip.Messaging.Client.Core;
using Intuit.Spc.Oip.Messaging.Client.Core.Job;
using Intuit.Spc.Oip.Messaging.Client.Externalapi;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Types;
using Xunit;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Tests.Jobs
{
   public class QueueDeliveryJobsTests
   {
      private static DeliveryJob JobWithPriorities(params PriorityEnum[] priorities)
      {
         // The generator is asked for zero messages, so only the priorities passed in count.
         DeliveryJob job = DeliveryJob.GenerateTestInstance("broker", 0);
         foreach (PriorityEnum priority in priorities)
         {
            SendableMessageImpl msg = SendableMessageImpl.GenerateTestInstance();
            DeliveryDirectivesImpl directives = new DeliveryDirectivesImpl();
            directives.Priority = priority;
            msg.DeliveryDirectivesObject = directives;
            job.Messages.Add(msg);
         }
         return job;
      }

      [Fact]
      public void Queue_PopsAndPeeksJobsInPushOrder_AndStampsQueueDate()
      {
         InMemoryJobQueue queue = new InMemoryJobQueue();
         DeliveryJob delivery = DeliveryJob.GenerateTestInstance("broker", 2);
         // Cleared so the assertion below proves Push sets the queue date.
         delivery.QueueDate = null;
         UnitTestingJob other = new UnitTestingJob();

         queue.Push(delivery);
         queue.Push(other);

         Assert.NotNull(delivery.QueueDate);
         Assert.Equal(2, queue.Size);
         // Peek does not remove: the same job is then returned by Pop.
         Assert.Same(delivery, queue.Peek());
         Assert.Same(delivery, queue.Pop());
         Assert.Same(other, queue.Pop());
         // An empty queue returns null from both Pop and Peek instead of throwing.
         Assert.Null(queue.Pop());
         Assert.Null(queue.Peek());
      }

      [Fact]
      public void PushAndPop_FromSeveralThreads_HandEachJobOutOnce()
      {
         InMemoryJobQueue queue = new InMemoryJobQueue();
         ConcurrentBag<AbstractJob> popped = new ConcurrentBag<AbstractJob>();
         Barrier start = new Barrier(4);
         Task[] workers = Enumerable.Range(0, 4).Select(t => Task.Factory.StartNew(() =>
         {
            start.SignalAndWait();
            // Each worker pushes, then pops, and may get another worker's job. 4 × 5000 = 20000
            // distinct non-null jobs and an empty queue mean no job was lost or handed out twice.
            for (int i = 0; i < 5000; i++)
            {
               queue.Push(new UnitTestingJob());
               popped.Add(queue.Pop());
            }
         }, TaskCreationOptions.LongRunning)).ToArray();
         Task.WaitAll(workers);

         Assert.Equal(20000, popped.Where(j => j != null).Distinct().Count());
         Assert.Equal(0, queue.Size);
      }

      [Fact]
      public void Push_IgnoresNullAndJobsWithAQueuedJobId()
      {
         InMemoryJobQueue queue = new InMemoryJobQueue();
         UnitTestingJob job = new UnitTestingJob();
         UnitTestingJob sameId = new UnitTestingJob();
         // A different object that shares the first job's id.
         sameId.JobId = job.JobId;

         queue.Push(job);
         // Pushing the same job again, a job with a queued id and null all leave the queue with
         // one job.
         queue.Push(job);
         queue.Push(sameId);
         queue.Push(null);

         Assert.Equal(1, queue.Size);
      }

      [Fact]
      public void ClearJobsOfType_RemovesOnlyJobsOfExactlyThatClass()
      {
         InMemoryJobQueue queue = new InMemoryJobQueue();
         PruneMessageHistoryJob prune = new PruneMessageHistoryJob();
         queue.Push(DeliveryJob.GenerateTestInstance("b", 1));
         queue.Push(prune);
         queue.Push(DeliveryJob.GenerateTestInstance("b", 1));

         // Jobs are matched by the full name of their own class. GuaranteedJob removes none of the
         // queued jobs, and the return value is the count removed.
         Assert.Equal(0, queue.ClearJobsOfType(typeof(GuaranteedJob).FullName));
         Assert.Equal(2, queue.ClearJobsOfType(typeof(DeliveryJob).FullName));
         Assert.Equal(1, queue.Size);
         // The prune job, pushed between the removed jobs, is now at the head.
         Assert.Same(prune, queue.Peek());
      }

      [Fact]
      public void Priority_IsTheGreatestMessagePriority_OrLowWithoutMessages()
      {
         // The job's priority is the highest among its messages: MEDIUM, HIGHEST and HIGH give
         // HIGHEST.
         Assert.Equal(PriorityEnum.HIGHEST,
            JobWithPriorities(PriorityEnum.MEDIUM, PriorityEnum.HIGHEST, PriorityEnum.HIGH).Priority);
         // A job with no messages reports LOW.
         Assert.Equal(PriorityEnum.LOW, JobWithPriorities().Priority);
      }

      [Fact]
      public void HandleAcceptedEvent_GivesOneAcceptedResponsePerMessage_AndResetsTheJob()
      {
         DeliveryJob job = DeliveryJob.GenerateTestInstance("broker", 2);
         // Puts the job in a used state (one attempt, error status, an old queue date), so the
         // assertions show HandleAcceptedEvent resets each.
         job.AddSendAttempt();
         job.JobStatus = AbstractJob.STATUS_ERROR;
         job.QueueDate = SpcfFactory.Instance.CreateCalendar(2000, 1, 1);

         job.HandleAcceptedEvent();

         string[] ids = job.Messages.Select(m => m.MessageId).ToArray();
         // One ACCEPTED response per message, in the same order as the messages.
         MessageResponseImpl[] responses = job._getMessageResponseCollection().ToArray();
         Assert.Equal(ids, responses.Select(r => r.SourceMessageId).ToArray());
         Assert.All(responses, r => Assert.Equal(MessageResponseEnum.ACCEPTED, r.Type));
         Assert.Equal(AbstractJob.STATUS_PENDING, job.JobStatus);
         Assert.Equal(0, job.SendAttempts);
         // The queue date is stamped again with the current time, which is well after the old date
         // set above.
         Assert.True(job.QueueDate.TimeInMilliseconds > SpcfFactory.Instance.CreateCalendar(2001, 1, 1).TimeInMilliseconds);
      }

      [Fact]
      public void ContainsMessage_MatchesOnlyIdsOfItsMessages()
      {
         DeliveryJob job = DeliveryJob.GenerateTestInstance("broker", 2);
         string secondId = job.Messages.Last().MessageId;

         Assert.True(job.ContainsMessage(secondId));
         Assert.False(job.ContainsMessage(secondId + "x"));
         // With a null message list, ContainsMessage returns false instead of throwing.
         job.Messages = null;
         Assert.False(job.ContainsMessage(secondId));
      }
   }
}
