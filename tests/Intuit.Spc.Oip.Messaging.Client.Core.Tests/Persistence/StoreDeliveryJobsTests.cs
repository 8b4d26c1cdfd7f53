/*
 * Checks how PersistenceManager writes delivery jobs to a job folder and reads them back, and how
 * ActivelyReloadsJobQueue pulls them from disk. NewJob builds a test job for one broker and gives
 * every message directives with the requested priority, because storing refuses messages without
 * them. The queue tests depend on its reload rhythm. A Pop on an empty queue reloads from disk and
 * returns null, and the next Pop hands out what was loaded. Reloads after an empty disk are
 * throttled by a static interval. Other tests cover restoring a job's full state, unreadable
 * files, and the file-name format and ordering.
 */
using System;
using System.IO;
using System.Linq;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Portability.Io;
using Intuit.Spc.Oip.Messaging.Client.Core.Job;
using Intuit.Spc.Oip.Messaging.Client.Core.Persistence;
using Intuit.Spc.Oip.Messaging.Client.Externalapi;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Impl;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Types;
using Xunit;
using IllegalArgument = Intuit.Spc.Foundations.Exception.SpcfIllegalArgumentException;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Tests.Persistence
{
   public class StoreDeliveryJobsTests : IDisposable
   {
      private readonly string mDir = Path.Combine(Path.GetTempPath(), "oip-jobs-" + System.Guid.NewGuid().ToString("N"));
      private readonly PersistenceManager mPerMan;

      public StoreDeliveryJobsTests()
      {
         mPerMan = new PersistenceManager(mDir);
      }

      public void Dispose()
      {
         Directory.Delete(mDir, true);
      }

      /// <summary>
      /// Every message gets a directives object with the given priority. StoreDeliveryJob throws
      /// InvalidParameterException when any message lacks one.
      /// </summary>
      private static DeliveryJob NewJob(PriorityEnum priority, int msgCount)
      {
         DeliveryJob job = DeliveryJob.GenerateTestInstance("broker7", msgCount);
         foreach (SendableMessageImpl m in job.Messages)
         {
            DeliveryDirectivesImpl d = new DeliveryDirectivesImpl();
            d.Priority = priority;
            m.DeliveryDirectivesObject = d;
         }
         return job;
      }

      [Fact]
      public void Queue_Pop_SwapsStoredJobsBackInHighestPriorityFirst()
      {
         DeliveryJob low = NewJob(PriorityEnum.LOW, 1);
         DeliveryJob highest = NewJob(PriorityEnum.HIGHEST, 1);
         DeliveryJob medium = NewJob(PriorityEnum.MEDIUM, 1);
         // Jobs are stored out of priority order, so the test shows the queue reorders them rather
         // than keeping storage order.
         mPerMan.StoreDeliveryJob(low);
         mPerMan.StoreDeliveryJob(highest);
         mPerMan.StoreDeliveryJob(medium);
         ActivelyReloadsJobQueue queue = new ActivelyReloadsJobQueue(mPerMan);

         // Each round takes two Pops. The first, on an empty in-memory queue, reloads from disk
         // and returns null, and the second returns the job. Every stored file is consumed by the
         // end.
         foreach (DeliveryJob expected in new[] { highest, medium, low })
         {
            Assert.Null(queue.Pop());
            Assert.Equal(expected, queue.Pop());
         }
         Assert.Empty(Directory.GetFiles(mDir));
         Assert.Null(queue.Pop());
      }

      [Fact]
      public void Queue_ReloadsAfterEmptyDiskOnlyWhenIntervalPassedOrDateReset()
      {
         ActivelyReloadsJobQueue queue = new ActivelyReloadsJobQueue(mPerMan);
         // The first Pop reloads from an empty disk and records LastReloadDate, which then holds
         // back further reloads.
         Assert.Null(queue.Pop());
         Assert.NotNull(queue.LastReloadDate);
         DeliveryJob job = NewJob(PriorityEnum.MEDIUM, 1);
         mPerMan.StoreDeliveryJob(job);
         // The job stored after that reload stays on disk because the reload interval has not
         // passed, and Peek returns null as well.
         Assert.Null(queue.Pop());
         Assert.Null(queue.Peek());
         Assert.Single(Directory.GetFiles(mDir));

         // Clearing the reload date lets the next call reload at once. The first Peek loads and
         // returns null, and the second sees the job.
         Assert.NotNull(queue.ResetReloadDate());
         Assert.Null(queue.LastReloadDate);
         Assert.Null(queue.Peek());
         Assert.Equal(job, queue.Peek());
         Assert.Equal(job, queue.Pop());

         Assert.Null(queue.Pop());
         DeliveryJob next = NewJob(PriorityEnum.MEDIUM, 1);
         mPerMan.StoreDeliveryJob(next);
         Assert.Null(queue.Pop());
         // The interval is a static field shared by every queue, so it is restored in finally to
         // keep other tests unaffected.
         long saved = ActivelyReloadsJobQueue.sReloadIntervalMillis;
         try
         {
            // With a zero interval a reload is always due, so the pair of Pops reloads and then
            // returns next.
            ActivelyReloadsJobQueue.sReloadIntervalMillis = 0;
            Assert.Null(queue.Pop());
            Assert.Equal(next, queue.Pop());
         }
         finally
         {
            ActivelyReloadsJobQueue.sReloadIntervalMillis = saved;
         }
      }

      [Fact]
      public void UnreadableJobFile_QueueLogsAndRetries_ManagerThrowsRetrievalExceptionAndClosesTheFile()
      {
         // A file named in the job-file format but holding five bytes that do not form a job.
         string path = Path.Combine(mDir, "J-abc-broker7-0-CHECKSUM.2");
         File.WriteAllBytes(path, new byte[] { 1, 2, 3, 4, 5 });
         ActivelyReloadsJobQueue queue = new ActivelyReloadsJobQueue(mPerMan);

         // The queue swallows the read failure, leaves LastReloadDate null so it will try again,
         // and the file stays on disk. The manager itself throws PersistenceRetrievalException.
         Assert.Null(queue.Pop());
         Assert.Null(queue.LastReloadDate);
         Assert.True(File.Exists(path));
         Assert.Throws<PersistenceRetrievalException>(() => mPerMan.NextDeliveryJob);
         // Opening with FileShare.None succeeds only if no handle from the failed read is still
         // open.
         using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
         {
         }
      }

      [Fact]
      public void StoreDeliveryJob_RefusesMessageWithoutDirectives()
      {
         DeliveryJob job = NewJob(PriorityEnum.MEDIUM, 2);
         ((SendableMessageImpl)((SpcfList<ISendableMessage>)job.Messages).GetItem(1)).DeliveryDirectivesObject = null;

         // No file is left in the folder when validation of the second message fails.
         Assert.Throws<InvalidParameterException>(() => mPerMan.StoreDeliveryJob(job));
         Assert.Empty(Directory.GetFiles(mDir));
      }

      [Fact]
      public void NextDeliveryJob_RestoresAcceptedJobWithMessagesContextAndAttempts()
      {
         DeliveryJob job = NewJob(PriorityEnum.HIGH, 2);
         SimpleClientContext context = new SimpleClientContext();
         context.Set("user", "alice", "string");
         job.ClientContext = context;
         // The abandoned flag, the accepted event and two send attempts are set before storing so
         // each can be checked after the round trip.
         job.HasBeenAbandoned = true;
         job.HandleAcceptedEvent();
         job.AddSendAttempt();
         job.AddSendAttempt();
         mPerMan.StoreDeliveryJob(job);

         DeliveryJob back = mPerMan.NextDeliveryJob;
         Assert.Equal(job.JobId, back.JobId);
         Assert.Equal("broker7", back.OipBrokerId);
         // The stored job comes back pending even though it was accepted. Acceptance shows instead
         // as ACCEPTED responses, one per message in message order.
         Assert.Equal(AbstractJob.STATUS_PENDING, back.JobStatus);
         Assert.Equal(job.QueueDate.TimeInMilliseconds, back.QueueDate.TimeInMilliseconds);
         Assert.Equal(2, back.SendAttempts);
         Assert.True(back.HasBeenAbandoned);
         Assert.Equal("alice", back.ClientContext.Get("user"));
         SendableMessageImpl[] sent = job.Messages.Cast<SendableMessageImpl>().ToArray();
         SendableMessageImpl[] got = back.Messages.Cast<SendableMessageImpl>().ToArray();
         Assert.Equal(sent.Select(m => m.MessageId), got.Select(m => m.MessageId));
         PayloadImpl payload = (PayloadImpl)got[1].Payload;
         Assert.Equal(((PayloadImpl)sent[1].Payload).PayloadContent, payload.PayloadContent);
         Assert.Equal("testValue", payload.GetProperty("testKey"));
         Assert.Equal(PriorityEnum.HIGH, got[1].DeliveryDirectives.Priority);
         MessageResponseImpl[] responses = back._getMessageResponseCollection().ToArray();
         Assert.Equal(sent.Select(m => m.MessageId), responses.Select(r => r.SourceMessageId));
         Assert.All(responses, r => Assert.Equal(MessageResponseEnum.ACCEPTED, r.Type));
         // Reading a job consumes its file, so a second read returns null.
         Assert.Null(mPerMan.NextDeliveryJob);
      }

      [Fact]
      public void DeliveryJobFilename_GeneratesNameThatParsesBackToJobAndBroker()
      {
         DeliveryJob job = NewJob(PriorityEnum.HIGHEST, 1);
         // The expected shape is J-, the job id, the broker id, a number field, the checksum
         // passed in, then a numeric extension. A 250-character folder path makes Generate throw
         // SpcfIllegalArgumentException.
         string path = DeliveryJobFilename.Generate(job, mDir, "abc123");
         DeliveryJobFilename name = new DeliveryJobFilename(path);

         Assert.Equal(job.JobId, name.JobId);
         Assert.Equal("broker7", name.OipBrokerId);
         Assert.Equal("J-" + job.JobId + "-broker7-1-abc123.0", name.NoPathFilename);
         Assert.Throws<IllegalArgument>(() => DeliveryJobFilename.Generate(job, new string('d', 250), null));
      }

      [Fact]
      public void FileNameComparator_OrdersJobFilesByExtensionNumberDescending()
      {
         FileNameComparator cmp = new FileNameComparator();
         // Only the number after the last dot matters, so .5 sorts before .3. Equal extensions
         // compare equal whatever the prefix, a name not starting with J- also compares equal, and
         // a null file throws.
         SpcfFile five = SpcfFile.CreateFile(Path.Combine(mDir, "J-a-b-0-c.5"));
         SpcfFile three = SpcfFile.CreateFile(Path.Combine(mDir, "J-x-y-0-z.3"));

         Assert.True(cmp.Compare(five, three) < 0);
         Assert.True(cmp.Compare(three, five) > 0);
         Assert.Equal(0, cmp.Compare(three, SpcfFile.CreateFile("J-q.3")));
         Assert.Equal(0, cmp.Compare(SpcfFile.CreateFile("K-a.5"), three));
         Assert.Throws<IllegalArgument>(() => cmp.Compare(null, three));
      }
   }
}
