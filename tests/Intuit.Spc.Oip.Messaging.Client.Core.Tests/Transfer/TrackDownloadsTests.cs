/*
 * Exercises the live side of downloads: adding files to a job, pushing job status to files,
 * counting transferred bytes, reporting errors, and finalizing temporary files into their local
 * names. A recording Listener stores each callback as a formatted line, so tests compare the exact
 * sequence of notifications. Each test works in its own temporary folder. FileWithTemp prepares a
 * file with a temporary copy already on disk, a total of four bytes and the listener attached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Intuit.Spc.Oip.Messaging.Client.Core.Transfer;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Transfer;
using Xunit;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Tests.Transfer
{
   public class TrackDownloadsTests : IDisposable
   {
      /// <summary>
      /// Each callback is flattened into one string with its arguments in order, so the whole
      /// sequence can be compared as an array.
      /// </summary>
      private class Listener : IDownloadListener
      {
         public List<string> Calls = new List<string>();
         public void NotifyFileError(string jobId, string local, string remote, int code, string text)
         { Calls.Add($"error {jobId} {local} {remote} {code} {text}"); }
         public void NotifyFileRenameOnFinalization(string jobId, string local, string newLocal)
         { Calls.Add($"rename {jobId} {local} {newLocal}"); }
         public void NotifyJobStatusChange(string jobId, DownloadJobStateEnum previous, DownloadJobStateEnum current)
         { Calls.Add($"job {jobId} {previous} {current}"); }
      }

      private readonly string mDir = Path.Combine(Path.GetTempPath(), "dl-" + Guid.NewGuid().ToString("N"));
      private readonly Listener mListener = new Listener();

      public TrackDownloadsTests() { Directory.CreateDirectory(mDir); }
      public void Dispose() { Directory.Delete(mDir, true); }

      /// <summary>
      /// The temporary file holds the file's own name, so finalizing tests can tell which copy
      /// ended where. With received equal to the total of 4, finalizing treats the file as
      /// finished.
      /// </summary>
      private DownloadFileImpl FileWithTemp(string name, long received)
      {
         var file = new DownloadFileImpl(Path.Combine(mDir, name), "http://h/" + name);
         file.JobID = "J";
         file.TemporaryName = file.LocalName + ".TMP";
         File.WriteAllText(file.TemporaryName, name);
         file.BytesTotal = 4;
         file.BytesTransferred = received;
         file.AddCallbackListener(mListener);
         return file;
      }

      [Fact]
      public void Job_FilesReceivedInFull_AreFinalizedUnderTheirLocalNames()
      {
         string a = Path.Combine(mDir, "a.txt"), b = Path.Combine(mDir, "b.txt");
         var job = new DownloadJobImpl();
         Assert.True(job.AddFile(a, "http://h/a.txt") && job.AddFile(b, "http://h/b.txt"));
         job.ID = "J";
         job.AddCallbackListener(mListener);
         job.Status = DownloadJobStateEnum.Ready;
         foreach (DownloadFileImpl f in job.Files)
         {
            Assert.Equal(DownloadFileStateEnum.Ready, f.Status);
            f.TemporaryName = f.LocalName + ".TMP";
            File.WriteAllText(f.TemporaryName, "data");
            f.BytesTotal = 4;
            // Each file gets half of its 4 bytes here. After a gets its other 2, the job holds 6
            // of 8 bytes, the 75% in ToString.
            f.AddBytesTransferred(2);
         }
         job.GetFileByName(a).AddBytesTransferred(2);
         Assert.Equal("New Job (2 files: 75% complete)", job.ToString());
         Assert.False(job.IsFileTransferCompleted());
         job.GetFileByName(b).AddBytesTransferred(2);
         Assert.True(job.IsFileTransferCompleted());
         job.Status = DownloadJobStateEnum.Complete;
         // Finalizing moves each temporary file onto its local name, leaving exactly two files,
         // and the listener saw only the two status changes.
         job.FinalizeJob();

         Assert.Equal("datadata", File.ReadAllText(a) + File.ReadAllText(b));
         Assert.Equal(2, Directory.GetFiles(mDir).Length);
         Assert.Equal(new[] { "job J New Ready", "job J Ready Complete" }, mListener.Calls);
      }

      [Fact]
      public void Job_AddsAndRemovesFilesOnlyWhileNew_WithUniqueLocalNames()
      {
         var job = new DownloadJobImpl();
         Assert.True(job.AddFile("x.txt", "r1"));
         // Local names must be unique, so a second x.txt is refused.
         Assert.False(job.AddFile("x.txt", "r2"));
         Assert.True(job.AddFile("y.txt", "r3"));
         Assert.True(job.RemoveFile("y.txt"));
         Assert.False(job.RemoveFile("y.txt"));
         // Once the job leaves New, adding and removing both return false.
         job.Status = DownloadJobStateEnum.Pending;
         Assert.False(job.AddFile("z.txt", "r4"));
         Assert.False(job.RemoveFile("x.txt"));
         // Clearing what Files returns does not remove the job's file, as the size check shows.
         job.Files.Clear();
         Assert.Equal(1, job.Files.Size);
      }

      [Fact]
      public void Job_StatusIsPushedToFilesAndToldOnce_CompleteGivesWayOnlyToCancelled()
      {
         var job = new DownloadJobImpl { ID = "J" };
         job.AddFile("x.txt", "r");
         job.AddCallbackListener(mListener);
         DownloadFileImpl file = job.GetFileByName("x.txt");
         job.Status = DownloadJobStateEnum.Pending;
         Assert.Equal(DownloadFileStateEnum.Pending, file.Status);
         // Setting the same status again notifies nothing. After Complete, Ready is ignored and
         // the file stays Pending, while Cancelled is still accepted and pushed to the file.
         job.Status = DownloadJobStateEnum.Pending;
         job.Status = DownloadJobStateEnum.Complete;
         Assert.NotNull(job.CompletionTime);
         job.Status = DownloadJobStateEnum.Ready;
         Assert.Equal(DownloadFileStateEnum.Pending, file.Status);
         job.Status = DownloadJobStateEnum.Cancelled;
         job.Status = DownloadJobStateEnum.Cancelled;
         Assert.Equal(DownloadFileStateEnum.Cancelled, file.Status);
         Assert.Equal(new[] { "job J New Pending", "job J Pending Complete", "job J Complete Cancelled" },
            mListener.Calls);
      }

      [Fact]
      public void File_Error_IsToldToJobListenersAndCountsAsFinished()
      {
         var job = new DownloadJobImpl();
         job.AddFile("x.txt", "http://h/x");
         job.ID = "J";
         job.AddCallbackListener(mListener);
         DownloadFileImpl file = job.GetFileByName("x.txt");
         file.BytesTotal = 10;
         file.BytesTransferred = 3;
         Assert.False(job.HasErrors() || job.IsFileTransferCompleted());
         // An error counts the file as finished even at 3 of 10 bytes. The job's listener gets the
         // job id, local and remote names, the code and the text.
         file.SetError(404, "Not Found");
         Assert.True(job.HasErrors() && job.IsFileTransferCompleted());
         Assert.NotNull(file.ErrorTime);
         Assert.Equal(new[] { "error J x.txt http://h/x 404 Not Found" }, mListener.Calls);
      }

      [Fact]
      public void File_ReachingTheKnownTotal_CompletesForGood()
      {
         var file = new DownloadFileImpl("x.txt", "r");
         file.BytesTransferred = 0;
         // With no total set, the percentage prints as -100. Reaching the total of 8 makes the
         // file COMPLETED, and a later Pending status does not override it.
         Assert.Equal("r -> x.txt(-100% complete)", file.ToString());
         Assert.NotEqual(DownloadFileStateEnum.COMPLETED, file.Status);
         file.BytesTotal = 8;
         file.AddBytesTransferred(4);
         Assert.Equal("r -> x.txt(50% complete)", file.ToString());
         file.AddBytesTransferred(4);
         file.Status = DownloadFileStateEnum.Pending;
         Assert.Equal(DownloadFileStateEnum.COMPLETED, file.Status);
      }

      [Fact]
      public void File_Finalize_TakesTheNextFreeNumberedNameInTheSameFolder_AndTellsListeners()
      {
         string local = Path.Combine(mDir, "report.txt");
         // The existing local file is kept, so the first finalize takes report[1].txt and the
         // second report[2].txt. Each time listeners get the intended local name and the name
         // actually used.
         File.WriteAllText(local, "old");
         FileWithTemp("report.txt", 4).FinalizeFile();
         FileWithTemp("report.txt", 4).FinalizeFile();

         Assert.Equal("old", File.ReadAllText(local));
         Assert.Equal("report.txt", File.ReadAllText(Path.Combine(mDir, "report[2].txt")));
         Assert.Equal(new[] { $"rename J {local} {Path.Combine(mDir, "report[1].txt")}",
            $"rename J {local} {Path.Combine(mDir, "report[2].txt")}" }, mListener.Calls);
      }

      [Fact]
      public void File_Finalize_LeavesUnfinishedFiles_AndReportsAFailedMoveAsError90()
      {
         // At 1 of 4 bytes the file is unfinished, so finalizing leaves the temporary file in
         // place and creates nothing.
         DownloadFileImpl partial = FileWithTemp("a.txt", 1);
         partial.FinalizeFile();
         Assert.True(File.Exists(partial.TemporaryName));
         Assert.False(File.Exists(partial.LocalName));

         // The folder gone does not exist, so moving the temporary file fails and is reported as
         // error 90 with the local and remote names.
         var file = new DownloadFileImpl(Path.Combine(mDir, "gone", "b.txt"), "r") { JobID = "J" };
         file.TemporaryName = partial.TemporaryName;
         file.BytesTotal = 0;
         file.AddCallbackListener(mListener);
         file.FinalizeFile();
         Assert.Equal(DownloadFileStateEnum.ERROR, file.Status);
         Assert.Equal($"error J {file.LocalName} r 90 File Finalization Error", Assert.Single(mListener.Calls));
      }

      [Fact]
      public void File_Dispose_DeletesTheTemporaryFile_EvenWhenCompleted()
      {
         var job = new DownloadJobImpl();
         // a belongs to the job and is disposed with it, while b, fully received, is disposed by
         // setting its status. Both temporary files are deleted, leaving the folder empty.
         DownloadFileImpl a = FileWithTemp("a.txt", 1), b = FileWithTemp("b.txt", 4);
         job.AddFile(a);
         job.Dispose();
         b.Status = DownloadFileStateEnum.DISPOSED;

         Assert.Empty(Directory.GetFiles(mDir));
         Assert.Equal(DownloadFileStateEnum.DISPOSED, a.Status);
      }
   }
}
