/*
 * Checks that download jobs, their files and a persistable map survive being captured into
 * persistence objects and restored, optionally through a BinaryFormatter round trip. Each snapshot
 * follows the same call order: build or fill, PreSerialize, optionally serialize and deserialize,
 * then PostSerialize before reading the restored object. Describe and the direct field comparisons
 * reduce a file or job to plain values, so equality does not depend on object identity.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Intuit.Spc.Oip.Messaging.Client.Core.Persistence;
using Intuit.Spc.Oip.Messaging.Client.Core.Transfer;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Transfer;
using Xunit;
using S = Intuit.Spc.Oip.Messaging.Client.Externalapi.Transfer.DownloadFileStateEnum;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Tests.Transfer
{
   public class SnapshotDownloadsTests
   {
      /// <summary>
      /// Serializes into memory and deserializes the same bytes, giving a separate object graph of
      /// the same type.
      /// </summary>
      private static T RoundTrip<T>(T value)
      {
         var formatter = new BinaryFormatter();
         using (var stream = new MemoryStream())
         {
            formatter.Serialize(stream, value);
            stream.Position = 0;
            return (T)formatter.Deserialize(stream);
         }
      }

      private static string Describe(DownloadFileImpl f)
      {
         return string.Join("|", f.JobID, f.RemoteName, f.TemporaryName, f.BytesTransferred, f.BytesTotal,
            f.Status, f.ErrorCode, f.ErrorDescription, f.ErrorTime?.TimeInMilliseconds);
      }

      [Theory]
      [InlineData(false)]
      [InlineData(true)]
      public void Job_WithFiles_ComesBackEqualFromItsSnapshot(bool serialize)
      {
         // Files are added while the job is still new, before a status is set, because a job that
         // has left New refuses AddFile.
         var job = new DownloadJobImpl { DisplayName = "Updates", Owner = "me", NoProgressTimeout = 60,
            Proxy = new DownloadProxy("MANUAL", "proxy:8080", "*.local") };
         job.AddFile("a.txt", "http://h/a");
         job.AddFile("b.txt", "http://h/b");
         job.ID = "J9";
         job.Status = DownloadJobStateEnum.Pending;
         DownloadFileImpl a = job.GetFileByName("a.txt"), b = job.GetFileByName("b.txt");
         a.TemporaryName = "a.txt.TMP";
         a.BytesTotal = 100;
         a.BytesTransferred = 100;
         b.BytesTotal = 50;
         b.BytesTransferred = 20;
         // b is left partly transferred with error 7, so the snapshot has to carry progress and
         // error fields, including the error time.
         b.SetError(7, "Timeout");
         job.Status = DownloadJobStateEnum.Complete;

         var snapshot = new DownloadJobPersistence(job);
         snapshot.PreSerialize();
         if (serialize)
         {
            snapshot = RoundTrip(snapshot);
         }
         snapshot.PostSerialize();
         // Changing the live job after PostSerialize while still expecting Updates shows the
         // restored job does not share that state with the original.
         job.DisplayName = "changed";
         DownloadJobImpl back = snapshot.DownloadJob;

         Assert.Equal(new object[] { "J9", "me", "Updates", 60, DownloadJobStateEnum.Complete, "MANUAL", "proxy:8080", "*.local" },
            new object[] { back.ID, back.Owner, back.DisplayName, back.NoProgressTimeout, back.Status,
               back.Proxy.Usage, back.Proxy.ProxyList, back.Proxy.BypassList });
         Assert.Equal(job.CreationTime.TimeInMilliseconds, back.CreationTime.TimeInMilliseconds);
         Assert.Equal(job.CompletionTime.TimeInMilliseconds, back.CompletionTime.TimeInMilliseconds);
         Assert.Equal(2, back.Files.Size);
         Assert.Equal(Describe(a), Describe(back.GetFileByName("a.txt")));
         Assert.Equal(Describe(b), Describe(back.GetFileByName("b.txt")));
      }

      [Theory]
      [InlineData(S.PAUSED, S.INTERRUPTED)]
      [InlineData(S.INTERRUPTED, S.INTERRUPTED)]
      [InlineData(S.COMPLETED, S.COMPLETED)]
      [InlineData(S.ERROR, S.ERROR)]
      [InlineData(S.DISPOSED, S.DISPOSED)]
      [InlineData(S.CREATED, S.DOWNLOADING)]
      [InlineData(S.Cancelled, S.DOWNLOADING)]
      public void FilePersistence_GetFileState_MapsPausedToInterruptedAndUnlistedStatesToDownloading(S given, S expected)
      {
         // Per the cases, PAUSED becomes INTERRUPTED, while INTERRUPTED, COMPLETED, ERROR and
         // DISPOSED keep their value. CREATED and Cancelled become DOWNLOADING.
         var persistence = new DownloadFilePersistence(new DownloadFileImpl("a.txt", "r"));
         Assert.Equal(expected, persistence.GetFileState(given));
      }

      [Fact]
      public void PersistableMap_KeepsItsEntriesThroughSerialization()
      {
         // Keys of two types, a string and an int, are mixed to show both survive, with the long
         // value intact.
         var map = new PersistableMap();
         map.Map.Add("key", "value");
         map.Map.Add(7, 42L);
         map.PreSerialize();
         PersistableMap back = RoundTrip(map);
         back.PostSerialize();

         Assert.Equal(2, back.Map.KeyList.Size);
         Assert.Equal("value", back.Map.GetItem("key"));
         Assert.Equal(42L, back.Map.GetItem(7));
      }
   }
}
