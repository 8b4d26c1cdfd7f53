/*
 * Checks PerfLog's per-thread pairing of method starts and ends and its observation switch. It
 * also checks the PerfLogEntry text round trip and ThreadLocalStore's per-thread values. PerfLog
 * results are checked by searching the performance log file for "|name|". Each run adds a fresh id
 * to its method names, so lines left by earlier runs can't match.
 */
using System.IO;
using System.Threading;
using Intuit.Spc.Oip.Messaging.Client.Core.Perf;
using Intuit.Spc.Oip.Messaging.Client.Core.Tls;
using Xunit;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Tests.Config
{
   public class PerformanceLogTests
   {
      private const string LogFile = "C:\\temp\\OipClientPerformance.log";

      /// <summary>
      /// Returns false while the log file does not exist yet.
      /// </summary>
      private static bool Logged(string methodName)
      {
         string path = Path.GetFullPath(LogFile);
         if (!File.Exists(path)) return false;
         // FileShare.ReadWrite lets this read open the file even if the logger still has it open
         // for writing.
         using (StreamReader r = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            return r.ReadToEnd().Contains("|" + methodName + "|");
      }

      /// <summary>
      /// Join blocks until the work is done, so the caller's next assertion sees its effect.
      /// </summary>
      private static void RunOnOtherThread(ThreadStart work)
      {
         Thread t = new Thread(work);
         t.Start();
         t.Join();
      }

      // The only test touching PerfLog's static switch, so the setting's effect is seen first.
      [Fact]
      public void PerfLog_ObservesFromSettingAndLogsMatchedPairsPerThread()
      {
         Assert.True(PerfLog.IsObserving());
         // A unique suffix keeps log lines from earlier runs from matching these names.
         string id = System.Guid.NewGuid().ToString("N");
         try
         {
            PerfLog.MethodStart("Outer" + id, new object[] { 1 });
            // Nested start and end are matched, yet the assertion below expects no log line for
            // them. Only the outer pair is logged.
            PerfLog.MethodStart("Nested" + id, null);
            PerfLog.MethodEnd("Nested" + id);
            // An end on another thread does not close the start made on this thread, so Outer is
            // not logged yet.
            RunOnOtherThread(() => PerfLog.MethodEnd("Outer" + id));
            Assert.False(Logged("Outer" + id));
            PerfLog.MethodEnd("Outer" + id);

            Assert.True(Logged("Outer" + id));
            Assert.False(Logged("Nested" + id));

            // Starts made while observation is off are not recorded. The end after re-enabling
            // therefore has no start to pair with and logs nothing.
            PerfLog.DisableObservation();
            Assert.False(PerfLog.IsObserving());
            PerfLog.MethodStart("Off" + id, null);
            PerfLog.MethodEnd("Off" + id);
            PerfLog.EnableObservation();
            PerfLog.MethodEnd("Off" + id);
            Assert.False(Logged("Off" + id));
         }
         finally
         {
            // Re-enabling in finally keeps the static switch on for other code in the process.
            PerfLog.EnableObservation();
         }
      }

      [Fact]
      public void PerfLogEntry_HydrateReadsBackDehydratedLineAfterPrefix()
      {
         MethodBeginEvent begin = new MethodBeginEvent();
         begin.MethodName = "Send";
         MethodEndEvent end = new MethodEndEvent();
         PerfLogEntry entry = new PerfLogEntry();
         entry.BeginEvent = begin;
         entry.EndEvent = end;
         entry.ThreadName = "worker";
         entry.LogFormatVersion = PerfLog.LOG_FORMAT_VERSION;
         string line = entry.Dehydrate();
         // Duration is end time minus begin time in milliseconds. For example, a begin at 1000 and
         // an end at 1003 gives 3.
         long duration = end.EventDate.TimeInMilliseconds - begin.EventDate.TimeInMilliseconds;
         // Dehydrate gives pipe-separated fields: format version, thread name, method name, end
         // time in ms and duration.
         Assert.Equal("oip-pl#1.0|worker|Send|" + end.EventDate.TimeInMilliseconds + "|" + duration, line);

         // Hydrate is given a line with a logger prefix ending in "PerformanceLog - ". It must
         // parse only the dehydrated part after that prefix.
         PerfLogEntry back = PerfLogEntry.Hydrate("2024-01-01 INFO PerformanceLog - " + line, PerfLog.LOG_FORMAT_VERSION);
         Assert.Equal(PerfLog.LOG_FORMAT_VERSION, back.LogFormatVersion);
         Assert.Equal("worker", back.ThreadName);
         Assert.Equal("Send", back.MethodName);
         // The parsed entry's EventDate is the end event's time.
         Assert.Equal(end.EventDate.TimeInMilliseconds, back.EventDate.TimeInMilliseconds);
         Assert.Equal(duration, back.DurationInt);
      }

      [Fact]
      public void ThreadLocalStore_KeepsOneValuePerThread()
      {
         string key = "ThreadLocalStoreTests";
         ThreadLocalStore.Put(key, "main");
         object seenOnOther = "unset";
         RunOnOtherThread(() =>
         {
            seenOnOther = ThreadLocalStore.Get(key);
            ThreadLocalStore.Put(key, "other");
         });
         // The other thread sees null before its own Put, so values don't leak between threads.
         Assert.Null(seenOnOther);
         // The other thread's Put did not overwrite this thread's value.
         Assert.Equal("main", ThreadLocalStore.Get(key));
         // Sets this thread's value back to null for later code on the same test thread.
         ThreadLocalStore.Put(key, null);
      }
   }
}
