#region Namespace Declarations

using System;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Portability.Io;
using Intuit.Spc.Foundations.Portability.Threading;
using Intuit.Spc.Foundations.Primary.Logging;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Util;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception;

#endregion

namespace Intuit.Spc.Oip.Messaging.Client.Core.Persistence
{
	/// <summary>
	/// Key Classes and Interfaces:
	/// <see cref="LockableFile"/>
	/// 
	/// ===================================================================================
	/// Details:
	/// <p>
	/// This is to just assist in manual debugging and detection of multiple
	/// IPM's on the same drive.
	///  </p>
	/// </summary>
	public class FileLockManager
	{
		#region Factory Methods

		public static FileLockManager Instance (string pDir)
		{
			return new FileLockManager (pDir);
		}
		
		#endregion

		#region Constructors
		
		protected FileLockManager (string pDir) 
		{
			mPDir = pDir;
		}
		
		#endregion

		#region Lock / Unlock Methods
		// throws DataNotAccessibleException
		public virtual bool ObtainFileLock (LockableFile reqLock, int timeoutMillis)
		{
			string oflDbg = "obtainFileLock; FLM " + mInstanceId + " called for " + reqLock.ToString();
			oflDbg += "(" + timeoutMillis + ")";
			logger.Trace (oflDbg);
			// The directory is never created here, so a missing one is an internal error and not a
			// timeout.
			if (!SpcfDirectory.Exists (mPDir))
			{
				oflDbg = "FileLockManager requires the pDir to already exist - " + mPDir + " does ";
				oflDbg += "not exist. FLM " + mInstanceId + " unable to obtain " + reqLock.ToString();
				logger.Error (oflDbg);
				throw new InternalDataException (oflDbg);
			}
			string lockName = mPDir + SpcfSystem.FileSeparator + reqLock.LockFileName;
	
			// is the requested lock already held by any clients? 
			// if yes, wait for timeoutMillis then return false (not obtained)
			SpcfFile existCheck = SpcfFile.CreateInstance (lockName);
			// An existing read-only lock file counts as held by another client; an existing
			// writable file is taken over.
			if (existCheck.Exists() && !existCheck.CanWrite())
			{
				logger.Trace ("obtainFileLock lock file " + reqLock.ToString() + " already exists, RO.");
				if (timeoutMillis > 0) 
				{        
					// Zero or a negative timeout skips the wait and fails at once.
					SpcfThread.Sleep (sRetrySleepMillis);
					return ObtainFileLock (reqLock, timeoutMillis - sRetrySleepMillis);
				}
				string msg = "obtainFileLock timeout reached for " + reqLock.LockFileName;
				logger.Warn (msg); // allows Client code to provide some feedback to the user
				throw new DataNotAccessibleException (msg);
			}
			
			// otherwise, obtain the lock.
			try
			{
				// The static sync object serialises open and map update across every manager
				// instance in the process.
				lock (mSyncObject) 
				{
					SpcfStream ostream = SpcfFile.OpenForBinaryRandomAccess (lockName, SpcfFileLockEnum.WRITE_LOCK);
					try
					{
						ostream.Write (sSemaphoreToken);
					}
					catch
					{
						// Closed, so that a retry can open the lock file again.
						ostream.Close();
						throw;
					}
					// The stream is stored only after the token is written, so a failed write
					// records no lock.
					mOpenStreamMap.Add (reqLock, ostream);
				}
			}
			catch (System.Exception e)
			{
				// Lock avail but couldn't write to it... Try again later.
				if (timeoutMillis > 0) 
				{        
					SpcfThread.Sleep (sRetrySleepMillis);
					return ObtainFileLock (reqLock, timeoutMillis - sRetrySleepMillis);
				}
				string msg = "Unable to obtain file lock (" + reqLock.ToString() + "). Unable to write ";
				msg += "to file SpcfStream.";
				logger.Error (msg, e);
				throw new DataNotAccessibleException (msg, e);
			}
			string dbgM = "Thread " + SpcfThread.CurrentThread.Name + " (" + SpcfThread.CurrentThread.Id;
			dbgM += ") obtained lock " + reqLock;
			dbgM += "from FileLockManager " + mInstanceId + ".";
			logger.Trace (dbgM);
			return true;
		}
		
		/// <summary>
		/// Returns false when this manager already holds the lock and true after a new lock is
		/// obtained; a failure to obtain throws.
		/// </summary>
		public virtual bool EnsureFileLock (LockableFile reqLock, int timeoutMillis)
		{
			if (HoldsLockForFile (reqLock)) 
			{
				return false;
			}
			// we don't hold the lock, so we must obtain it.
			ObtainFileLock (reqLock, timeoutMillis);
			return true;
		}

		/// <summary>
		/// timeoutMillis is not used; release never waits.
		/// </summary>
		public virtual bool ReleaseFileLock (LockableFile reqLock, int timeoutMillis)
		{
			// Holding a lock means a non-null stream in the map, so a second release returns
			// false.
			SpcfStream ostream = mOpenStreamMap.GetItem (reqLock);
			if (ostream == null) 
			{
				return false;
			}
			ostream.Close();
			// The entry is set to null, not removed, and HoldsLockForFile treats a null value as
			// not held.
			mOpenStreamMap.Add (reqLock, null);
			string lockName = mPDir + SpcfSystem.FileSeparator + reqLock.LockFileName;
			SpcfFile myLockFile = SpcfFile.CreateInstance (lockName);
			// The lock file is deleted only after its stream is closed, which keeps the open
			// handle from blocking the delete.
			myLockFile.Delete();
			string dmsg = "releaseLockFile " + reqLock.ToString() + " done; FLM iid ";
			dmsg += mInstanceId + ".";
			logger.Trace (dmsg);
			return true;
		}
		
		public virtual bool HoldsLockForFile (LockableFile reqLock)
		{
			bool holds = mOpenStreamMap.GetItem (reqLock) != null;
			logger.Trace ("holdsLockForFile returning " + holds);
			return holds;
		}
		
		/// <summary>
		/// Tests the file on disk, not this manager's map, so a lock held by this same manager can
		/// also report true.
		/// </summary>
		public virtual bool IsFileLocked (LockableFile reqLock)
		{
			string lockName = mPDir + SpcfSystem.FileSeparator + reqLock.LockFileName;
			bool isLocked = false;
			SpcfFile existCheck = SpcfFile.CreateInstance (lockName);
			// A missing or read-only file reports false here, even though ObtainFileLock treats a
			// read-only file as held.
			if (existCheck.Exists() && existCheck.CanWrite()) 
			{
				try 
				{
					// try opening stream for write, and then close it
					SpcfStream ostream = SpcfFile.OpenForBinaryRandomAccess (lockName, SpcfFileLockEnum.WRITE_LOCK);
					ostream.Close();
					isLocked = false;
				} 
				catch (SpcfFileLockException) 
				{
					// Failing to open with a write lock means another holder has the file open.
					isLocked = true;
				}
				catch (SpcfIOException) 
				{
					// file permission problem
					isLocked = true;
				}
			}
			logger.Trace ("isFileLocked returning: " + isLocked);
			return isLocked;
		}

		#endregion

		#region Properties
		
		public virtual string PersistenceDirectory 
		{
			get
			{
				return mPDir;
			}
		}
	
		#endregion

		#region Variables

		/// <summary>
		/// Retry interval that is also subtracted from the remaining timeout on each attempt.
		/// </summary>
		public const int sRetrySleepMillis = 100;
		public const byte sSemaphoreToken = 7;
		protected string mPDir;
		protected SpcfMap<LockableFile, SpcfStream> 
			mOpenStreamMap = SpcfHashMap<LockableFile, SpcfStream>.CreateInstance();
		/// <value>Tracks each instance of FLM created at runtime. </value>
		private string mInstanceId = StringUtil.GenerateInternalId();
		/// <value> 
		/// logger
		/// </value>
		private static SpcfLogger logger = SpcfLogManager.GetLogger (typeof (FileLockManager));
		private static object mSyncObject = new object();

		#endregion
	}
}
