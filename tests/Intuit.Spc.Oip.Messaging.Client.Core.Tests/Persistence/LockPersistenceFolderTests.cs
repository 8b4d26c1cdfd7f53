/*
 * Exercises file-based locks in a per-test temporary folder through two FileLockManager instances
 * for the same folder, so one can hold the lock while the other competes. The constructor creates
 * the folder before any lock is taken. Dispose releases the delivery-job lock through both
 * managers before deleting the folder. Tests check that obtaining creates the lock file and
 * releasing deletes it, and that a second manager times out while the first holds the lock. They
 * also check how a missing folder or a read-only lock file is reported.
 */
using System;
using System.Diagnostics;
using System.IO;
using Intuit.Spc.Oip.Messaging.Client.Core.Persistence;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception;
using Xunit;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Tests.Persistence
{
   public class LockPersistenceFolderTests : IDisposable
   {
      private readonly string mDir = Path.Combine(Path.GetTempPath(), "oip-lock-" + System.Guid.NewGuid().ToString("N"));
      private readonly FileLockManager mManager;
      private readonly FileLockManager mOther;

      public LockPersistenceFolderTests()
      {
         Directory.CreateDirectory(mDir);
         mManager = FileLockManager.Instance(mDir);
         mOther = FileLockManager.Instance(mDir);
      }

      /// <summary>
      /// Releasing through both managers lets cleanup work whichever one ended up holding the lock.
      /// Releasing a lock that is not held returns false rather than throwing, as the first test
      /// shows.
      /// </summary>
      public void Dispose()
      {
         mManager.ReleaseFileLock(LockableFile.DELIVERY_JOB, 0);
         mOther.ReleaseFileLock(LockableFile.DELIVERY_JOB, 0);
         Directory.Delete(mDir, true);
      }

      /// <summary>
      /// Where the tests expect the delivery-job lock file to sit inside the folder.
      /// </summary>
      private string LockPath
      {
         get { return Path.Combine(mDir, LockableFile.mDeliveryJobFile); }
      }

      [Fact]
      public void ObtainThenRelease_HoldsLockFileUntilReleasedAndDeleted()
      {
         Assert.True(mManager.ObtainFileLock(LockableFile.DELIVERY_JOB, 0));
         Assert.True(File.Exists(LockPath));
         Assert.True(mManager.HoldsLockForFile(LockableFile.DELIVERY_JOB));
         Assert.False(mManager.HoldsLockForFile(LockableFile.MHL));
         Assert.True(mManager.IsFileLocked(LockableFile.DELIVERY_JOB));

         Assert.True(mManager.ReleaseFileLock(LockableFile.DELIVERY_JOB, 0));
         Assert.False(File.Exists(LockPath));
         Assert.False(mManager.HoldsLockForFile(LockableFile.DELIVERY_JOB));
         Assert.False(mManager.IsFileLocked(LockableFile.DELIVERY_JOB));
         Assert.False(mManager.ReleaseFileLock(LockableFile.DELIVERY_JOB, 0));
      }

      [Fact]
      public void EnsureFileLock_ObtainsOnceThenReportsAlreadyHeld()
      {
         Assert.True(mManager.EnsureFileLock(LockableFile.DELIVERY_JOB, 0));
         // The second call returns false because this manager already holds the lock, not because
         // it failed. The lock is still held afterwards.
         Assert.False(mManager.EnsureFileLock(LockableFile.DELIVERY_JOB, 0));
         Assert.True(mManager.HoldsLockForFile(LockableFile.DELIVERY_JOB));
      }

      [Fact]
      public void ObtainFileLock_MissingFolderIsInternalDataError()
      {
         // This folder is never created, so obtaining a lock there raises InternalDataException
         // instead of returning false.
         FileLockManager missing = FileLockManager.Instance(Path.Combine(mDir, "missing"));
         Assert.Throws<InternalDataException>(() => missing.ObtainFileLock(LockableFile.DELIVERY_JOB, 0));
      }

      [Fact]
      public void ObtainFileLock_HeldElsewhereFailsAfterTimeoutUntilReleased()
      {
         mManager.ObtainFileLock(LockableFile.DELIVERY_JOB, 0);
         Assert.True(mOther.IsFileLocked(LockableFile.DELIVERY_JOB));
         Stopwatch watch = Stopwatch.StartNew();
         // With a 100 ms timeout the competing manager waits before throwing
         // DataNotAccessibleException. The 90 ms floor leaves slack for timer resolution.
         Assert.Throws<DataNotAccessibleException>(() => mOther.ObtainFileLock(LockableFile.DELIVERY_JOB, 100));
         Assert.True(watch.ElapsedMilliseconds >= 90);
         Assert.False(mOther.HoldsLockForFile(LockableFile.DELIVERY_JOB));

         mManager.ReleaseFileLock(LockableFile.DELIVERY_JOB, 0);
         // Once the holder releases, the competitor obtains the lock at once with a zero timeout.
         Assert.True(mOther.ObtainFileLock(LockableFile.DELIVERY_JOB, 0));
      }

      [Fact]
      public void ObtainFileLock_ReadOnlyLockFileCountsAsHeldButNotAsLocked()
      {
         // A hand-written lock file marked read-only blocks obtaining the lock, yet IsFileLocked
         // reports false. The attribute is reset afterwards so Dispose can delete the folder.
         File.WriteAllBytes(LockPath, new byte[] { FileLockManager.sSemaphoreToken });
         File.SetAttributes(LockPath, FileAttributes.ReadOnly);

         Assert.Throws<DataNotAccessibleException>(() => mManager.ObtainFileLock(LockableFile.DELIVERY_JOB, 0));
         Assert.False(mManager.IsFileLocked(LockableFile.DELIVERY_JOB));
         File.SetAttributes(LockPath, FileAttributes.Normal);
      }
   }
}
