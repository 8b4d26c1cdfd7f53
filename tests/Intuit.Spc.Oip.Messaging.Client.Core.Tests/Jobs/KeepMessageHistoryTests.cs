/*
 * Tests MessageHistory, which keeps one instance per (domain, caller) pair. Each instance records
 * message ids per channel with a delivery status. Static dirty flags are kept per domain, caller
 * and channel: adding, removing or clearing messages and changing a status set the flag, and
 * ClearDirty resets it. Since the instances and flags live in static state shared by every test,
 * each test uses its own random domain. A concurrency test also checks that instances and flags
 * stay whole when several threads use the same keys.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Intuit.Spc.Foundations.Exception;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Oip.Messaging.Client.Core;
using Xunit;
using Status = Intuit.Spc.Oip.Messaging.Client.Core.HistoryEntry.MessageHistoryStatus;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Tests.Jobs
{
   public class KeepMessageHistoryTests
   {
      /// <summary>
      /// A fresh domain per test keeps histories and dirty flags from other tests out of its
      /// assertions.
      /// </summary>
      private static string NewDomain()
      {
         return "domain-" + Guid.NewGuid().ToString("N");
      }

      [Fact]
      public void History_RecordsMessagesPerDomainAndCaller_AndTracksDirtyChannels()
      {
         string domain = NewDomain();
         MessageHistory history = MessageHistory.GetMessageHistory(domain, "caller");
         // The same domain and caller return the same instance; a different caller gets its own.
         Assert.Same(history, MessageHistory.GetMessageHistory(domain, "caller"));
         Assert.NotSame(history, MessageHistory.GetMessageHistory(domain, "other"));

         // With no status given, a message is recorded as delivered, as the delivered list below
         // shows.
         history.AddMessage("ch", "m1");
         history.AddMessage("ch", "m2", Status.PENDING);
         // A pending message counts for HasMessage but not for HasDeliveredMessage.
         Assert.True(history.HasMessage("ch", "m2"));
         Assert.False(history.HasDeliveredMessage("ch", "m2"));
         Assert.Equal(new[] { "m1" }, history.GetDeliveredMessageIds("ch").ToArray());
         Assert.True(MessageHistory.IsDirty(domain, "caller", "ch"));
         // Dirty flags are kept per caller, so "other" stays clean.
         Assert.False(MessageHistory.IsDirty(domain, "other", "ch"));

         MessageHistory.ClearDirty(domain, "caller", "ch");
         Assert.False(MessageHistory.IsDirty(domain, "caller", "ch"));

         // A real status change returns true and marks the channel dirty again.
         Assert.True(history.SetMessageStatus("ch", "m2", Status.DELIVERED));
         Assert.True(MessageHistory.IsDirty(domain, "caller", "ch"));
         // Delivered ids come back in the order they were added: m1, then m2.
         Assert.Equal(new[] { "m1", "m2" }, history.GetDeliveredMessageIds("ch").ToArray());
      }

      [Fact]
      public void Histories_UsedFromSeveralThreads_KeepOneInstanceAndEveryDirtyChannelPerKey()
      {
         string domain = NewDomain();
         // The barrier releases all four workers at once so they contend for the same keys.
         Barrier start = new Barrier(4);
         Task[] workers = Enumerable.Range(0, 4).Select(t => Task.Factory.StartNew(() =>
         {
            start.SignalAndWait();
            for (int i = 0; i < 1000; i++)
            {
               // All workers use the same 1000 domains, each with its own channel. Each history
               // thus gets four channels from four threads at the same time.
               MessageHistory.GetMessageHistory(domain + i, "caller").AddMessage("ch" + t, "m");
            }
         }, TaskCreationOptions.LongRunning)).ToArray();
         Task.WaitAll(workers);

         for (int i = 0; i < 1000; i++)
         {
            // If two instances had been created for one key, one worker's message would be missing
            // here.
            MessageHistory history = MessageHistory.GetMessageHistory(domain + i, "caller");
            for (int t = 0; t < 4; t++)
            {
               Assert.True(history.HasMessage("ch" + t, "m"));
               Assert.True(MessageHistory.IsDirty(domain + i, "caller", "ch" + t));
            }
         }
      }

      [Fact]
      public void AddMessage_KeepsOneEntryPerId_AndUpdatesOnlyAChangedStatus()
      {
         string domain = NewDomain();
         MessageHistory history = MessageHistory.GetMessageHistory(domain, "c");
         history.AddMessage("ch", "m1", Status.PENDING);
         // Clears the flag so the next steps show which calls dirty the channel.
         MessageHistory.ClearDirty(domain, "c", "ch");

         // Re-adding an id with its current status changes nothing and leaves the channel clean.
         history.AddMessage("ch", "m1", Status.PENDING);
         Assert.False(MessageHistory.IsDirty(domain, "c", "ch"));
         // SetMessageStatus returns false both when the status is unchanged and when the id is
         // unknown.
         Assert.False(history.SetMessageStatus("ch", "m1", Status.PENDING));
         Assert.False(history.SetMessageStatus("ch", "unknown", Status.DELIVERED));
         Assert.False(MessageHistory.IsDirty(domain, "c", "ch"));

         // Re-adding an existing id without a status updates it to delivered, keeps one entry and
         // marks the channel dirty.
         history.AddMessage("ch", "m1");
         Assert.Equal(new[] { "m1" }, history.GetAllMessageIds("ch").ToArray());
         Assert.True(history.HasDeliveredMessage("ch", "m1"));
         Assert.True(MessageHistory.IsDirty(domain, "c", "ch"));
      }

      [Fact]
      public void MarkDirty_ListsAChannelOnce_SoOneClearDirtyClearsIt()
      {
         string domain = NewDomain();
         // Marking twice still lists the channel once, so the single ClearDirty below clears it.
         MessageHistory.MarkDirty(domain, "c", "ch");
         MessageHistory.MarkDirty(domain, "c", "ch");
         MessageHistory.MarkDirty(domain, "c", "other");

         MessageHistory.ClearDirty(domain, "c", "ch");

         Assert.False(MessageHistory.IsDirty(domain, "c", "ch"));
         Assert.True(MessageHistory.IsDirty(domain, "c", "other"));
      }

      [Fact]
      public void RemoveAndClear_EmptyChannels_MarkThemDirty_AndKeepChannelNames()
      {
         string domain = NewDomain();
         MessageHistory history = MessageHistory.GetMessageHistory(domain, "c");
         // The list of ids is built through the portability collections factory.
         SpcfList<string> ids = SpcfArrayList<object>.CreateInstance<string>();
         ids.Add("a1");
         ids.Add("a2");
         history.AddMessages("a", ids);
         history.AddMessage("b", "b1");
         MessageHistory.ClearDirty(domain, "c", "a");
         MessageHistory.ClearDirty(domain, "c", "b");

         // Removing an unknown id changes nothing, so the channel stays clean.
         history.RemoveMessage("a", "unknown");
         Assert.False(MessageHistory.IsDirty(domain, "c", "a"));
         history.RemoveMessage("a", "a1");
         Assert.Equal(new[] { "a2" }, history.GetAllMessageIds("a").ToArray());
         Assert.True(MessageHistory.IsDirty(domain, "c", "a"));

         // ClearAll removes every message and dirties each channel, but keeps the channel names.
         history.ClearAll();
         Assert.Empty(history.AllMessageIdList);
         Assert.True(MessageHistory.IsDirty(domain, "c", "b"));
         // Sorted first because the order of channel names is not asserted.
         Assert.Equal(new[] { "a", "b" }, history.AllChannelNameList.OrderBy(n => n).ToArray());
      }

      [Fact]
      public void EmptyOrNullArguments_AreRefused()
      {
         MessageHistory history = MessageHistory.GetMessageHistory(NewDomain(), "c");
         // Null and empty strings are refused with SpcfIllegalArgumentException. The casts pick
         // the string or HistoryEntry overload of AddMessage.
         Assert.Throws<SpcfIllegalArgumentException>(() => MessageHistory.GetMessageHistory(null, "c"));
         Assert.Throws<SpcfIllegalArgumentException>(() => MessageHistory.GetMessageHistory("d", null));
         Assert.Throws<SpcfIllegalArgumentException>(() => history.AddMessage("", "m"));
         Assert.Throws<SpcfIllegalArgumentException>(() => history.AddMessage("ch", (string)null));
         Assert.Throws<SpcfIllegalArgumentException>(() => history.AddMessage("ch", (HistoryEntry)null));
         Assert.Throws<SpcfIllegalArgumentException>(() => history.AddMessages("ch", null));
         Assert.Throws<SpcfIllegalArgumentException>(() => history.RemoveMessage("ch", ""));
         Assert.Throws<SpcfIllegalArgumentException>(() => history.ClearChannel(null));
         Assert.Throws<SpcfIllegalArgumentException>(() => new HistoryEntry(""));
      }
   }
}
