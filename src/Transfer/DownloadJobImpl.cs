using System;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Portability.Util;
using Intuit.Spc.Oip.Messaging.Client.Externalapi;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Transfer;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Util;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Transfer
{	
	/// <summary>
	/// A download job made of several files, with listeners told of each job state change; the job
	/// state is pushed down to its files.
	/// </summary>
	public class DownloadJobImpl : INewDownloadJob, IQueuedDownloadJob 
	{
		private String mJobID;
		private String mOwner;
		private DownloadJobStateEnum mStatus;
		private DownloadPriorityEnum mPriority;
		private String mDisplayName;
		private int mNoProgressTimeout;
		private SpcfCalendar mCreationTime;
		private SpcfCalendar mCompletionTime;
		private SpcfArrayList<DownloadFileImpl> mFiles;
		private SpcfArrayList<IDownloadListener> mListeners;
		private DownloadProxy mProxy;
		
		/// This constructor contains some appropriate default values. These should be
		/// overwritten as required.
		public DownloadJobImpl()
		{
			mFiles = SpcfFactory.Instance.CreateArrayList<DownloadFileImpl>();
			mListeners = SpcfFactory.Instance.CreateArrayList<IDownloadListener>();
			mCreationTime = SpcfCalendar.Now;
			mDisplayName = "New Job";
			// Seconds: 2 * 7 * 24 * 60 * 60 = 1209600.
			mNoProgressTimeout = 2 * 7 * 24 * 60 * 60; // 2 Weeks
			mPriority = DownloadPriorityEnum.Medium;
			mStatus = DownloadJobStateEnum.New;
			mOwner = "";
			// Until a proxy is set, the job uses the "PRECONFIG" entry with empty remaining
			// values.
			mProxy = new DownloadProxy("PRECONFIG", "", "");
		}

		public virtual bool IsCompleted()
		{
			if( Status.Equals(DownloadJobStateEnum.Complete) )
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// True as soon as any one file is in the Error state; an empty job has no errors.
		/// </summary>
		public virtual bool HasErrors()
		{
			for (int ii = 0; ii < mFiles.Size; ++ii)
			{
				if (mFiles.GetItem(ii).Status.Equals(DownloadFileStateEnum.Error))
				{
					return true;
				}
			}
			return false;
		}
		
		/// Checks for file progress (vs job progress)
		public virtual bool IsFileTransferCompleted()
		{
			for (int ii = 0; ii < mFiles.Size; ++ii)
			{
				if( !mFiles.GetItem(ii).IsCompleted() )
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// The first file whose local name matches; null when none does.
		/// </summary>
		public virtual DownloadFileImpl GetFileByName(String localName)
		{
			for (int ii = 0; ii < mFiles.Size; ++ii)
			{
				if( mFiles.GetItem(ii).LocalName.Equals(localName) )
				{
					return mFiles.GetItem(ii);
				}
			}
			return null;
		}
				
		/// <summary>
		/// Files may only be added while the job is New, and local names must be unique; false
		/// means the file was not added.
		/// </summary>
		public virtual bool AddFile(String localName, String remoteName)
		{
			if (mFiles == null)
			{
				mFiles = SpcfFactory.Instance.CreateArrayList<DownloadFileImpl>();
			}
			
			if( mStatus.Equals(DownloadJobStateEnum.New) )
			{
				for (int ii = 0; ii < mFiles.Size; ++ii)
				{
					if( mFiles.GetItem(ii).LocalName.Equals(localName) )
					{
						return false;
					}
				}
				// Unlike the other overload, this file is not given the job's existing listeners
				// or its ID.
				DownloadFileImpl file = new DownloadFileImpl(localName, remoteName);
				mFiles.Add(file);
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Adds without the New-state or duplicate-name checks that the string overload applies.
		/// </summary>
		public virtual void AddFile(DownloadFileImpl file)
		{
			if (mFiles == null)
			{
				mFiles = SpcfFactory.Instance.CreateArrayList<DownloadFileImpl>();
			}
			
			mFiles.Add(file);
		}
				
		/// <summary>
		/// Removes only while the job is New; false if the job is past New or the name is absent.
		/// </summary>
		public virtual bool RemoveFile(String localName)
		{
			if( mStatus.Equals(DownloadJobStateEnum.New) )
			{
				for (int ii = 0; ii < mFiles.Size; ++ii)
				{
					if( mFiles.GetItem(ii).LocalName.Equals(localName) )
					{
						mFiles.RemoveAt(ii);
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// The listener is attached to the files already in the job, so it hears file events as
		/// well as job events.
		/// </summary>
		public virtual void AddCallbackListener(IDownloadListener callback) 
		{
			if (mListeners == null)
			{
				mListeners = SpcfFactory.Instance.CreateArrayList<IDownloadListener>();
			}
			
			mListeners.Add(callback);
			for (int ii = 0; ii < mFiles.Size; ++ii)
			{
				mFiles.GetItem(ii).AddCallbackListener(callback);
			}
		}

		/// This function closes the output streams for each file associated with
		/// this job.  Any jobs that are added to the download manager should be
		/// finalized before the manager is finalized.
		///
		/// @see DownloadFile#finalizeFile()
		public virtual void FinalizeJob()
		{
			for (int ii = 0; ii < mFiles.Size; ++ii)
			{
				mFiles.GetItem(ii).FinalizeFile();
			}
		}
		
		/// This function dispose the input and output streams (of appropriate type) for each file
		/// associated with this job.  Any jobs that are added to the download manager 
		/// should be disposed before the manager is disposed.
		///
		/// @see DownloadFile#dispose()
		public virtual void Dispose()
		{
			for (int ii = 0; ii < mFiles.Size; ++ii)
			{
				mFiles.GetItem(ii).Dispose();
			}
		}

		/// <summary>
		/// Listeners are told only when the state really changes; setting the same state again
		/// stays silent.
		/// </summary>
		private void AlterStatus(DownloadJobStateEnum status)
		{
			DownloadJobStateEnum previousStatus = mStatus;
			mStatus = status;
			if( !status.Equals(previousStatus) )
			{
				for (int ii = 0; ii < mListeners.Size; ++ii)
				{
					mListeners.GetItem(ii).NotifyJobStatusChange(mJobID, previousStatus, status);
				}
			}
		}
		
		public override String ToString()
		{
			// Each PercentComplete is scaled by 100, so it is taken as a fraction: two files at
			// 0.5 and 1.0 give (1.5 * 100) / 2 = 75%. Negative values are skipped.
			double progress = 0;
			int ii;
			for (ii = 0; ii < mFiles.Size; ++ii)
			{
				if( mFiles.GetItem(ii).PercentComplete > 0 )
				{
					progress += mFiles.GetItem(ii).PercentComplete;
				}
			}
			if( mFiles.Size > 0 )
			{
				progress = (progress * 100) / mFiles.Size;
			}
			else
			{
				progress = 0;
			}
			return mDisplayName + " (" + mFiles.Size + " files: " + (int)progress +
				"% complete)";
		}
		
		#region #----- Accessors -----

		public virtual String Owner
		{
			set
			{
				mOwner = value;
			}
			get
			{
				return mOwner;
			}
		}
		
		public virtual String DisplayName
		{
			set
			{
				mDisplayName = value;
			}
			get
			{
				return mDisplayName;
			}
		}
		
		public virtual DownloadPriorityEnum Priority
		{
			set
			{
				mPriority = value;
			}
			get
			{
				return mPriority;
			}
		}

		public virtual int NoProgressTimeout
		{
			set
			{
				mNoProgressTimeout = value;
			}
			get
			{
				return mNoProgressTimeout;
			}
		}

		public virtual DownloadJobStateEnum Status
		{
			get
			{
				return mStatus;
			}
			set
			{
				DownloadFileImpl f;
				// A Complete job ignores every new state except Cancelled, which the check below
				// handles.
				if (!mStatus.Equals(DownloadJobStateEnum.Complete))
				{
					
					if (value.Equals(DownloadJobStateEnum.Ready))
					{
						// When the job status is made Ready, all (New) Files
						// are made Ready. This is so the manager will queue them
						// up.
						for (int ii = 0; ii < mFiles.Size; ++ii)
						{
							f = mFiles.GetItem(ii);
							f.Status = DownloadFileStateEnum.Ready;
						}
					}
					else if (value.Equals(DownloadJobStateEnum.Pending))
					{
						// When the job status is made Pending, all (Ready)
						// Files are made Pending. This is used if the tool
						// suddenly quits (ungracefully), and the system needs
						// to restart the transfer.  This way the manager will
						// re-queue the file.
						for (int ii = 0; ii < mFiles.Size; ++ii)
						{
							f = mFiles.GetItem(ii);
							f.Status = DownloadFileStateEnum.Pending;
						}
					}
					else if (value.Equals(DownloadJobStateEnum.Complete))
					{
						// The completion time is stamped before listeners are told, so they can
						// read it.
						mCompletionTime = SpcfCalendar.Now;
					}
					AlterStatus(value);
				}
				
				// This check is outside of the previous if, because
				// you need to be able to cancel a job even if it's
				// currently complete.
				if( value.Equals(DownloadJobStateEnum.Cancelled) )
				{
					// A job already Cancelled is not Complete, so the block above has already set
					// it; AlterStatus then sees no change and listeners are not told a second
					// time.
					AlterStatus(value);
					for (int ii = 0; ii < mFiles.Size; ++ii)
					{
						f = mFiles.GetItem(ii);
						f.Status = DownloadFileStateEnum.Cancelled;
					}
				}
			}
		}

		public virtual String ID
		{
			set
			{
				mJobID = value;
				// An ID given before the files were added is not passed on to them.
				for (int ii = 0; ii < mFiles.Size; ++ii)
				{
					mFiles.GetItem(ii).JobID = mJobID;
				}
			}
			get
			{
				return mJobID;
			}
		}

		public virtual SpcfCalendar CreationTime
		{
			set
			{
				mCreationTime = value;
			}
			get
			{
				return mCreationTime;
			}
		}

		public virtual SpcfCalendar CompletionTime
		{
			set
			{
				mCompletionTime = value;
			}
			get
			{
				return mCompletionTime;
			}
		}

		public virtual DownloadProxy Proxy
		{
			get
			{
				return mProxy;
			}
			set
			{
				mProxy = value;
			}
		}

		/// <summary>
		/// Builds a new list on each call, so adding or removing entries in it leaves the job
		/// unchanged.
		/// </summary>
		public virtual SpcfList<Object> Files
		{
		    get
		    {
		        SpcfList<Object> result = SpcfFactory.Instance.CreateArrayList<object>();
		        for (int f = 0; f < mFiles.Size; f++)
		        {
		            result.Add(mFiles.GetItem(f));
		        }
		        return result;
		    }
		}
		#endregion
	}
}
