namespace Intuit.Spc.Oip.Messaging.Client.Core.Transfer
{
	using Intuit.Spc.Foundations.Portability;
	using Intuit.Spc.Foundations.Portability.Collections;
	using Intuit.Spc.Foundations.Portability.Io;
	using Intuit.Spc.Foundations.Portability.Util;
	using Intuit.Spc.Foundations.Primary.Logging;
	using IDownloadFile = Intuit.Spc.Oip.Messaging.Client.Externalapi.Transfer.IDownloadFile;
	using IDownloadListener = Intuit.Spc.Oip.Messaging.Client.Externalapi.Transfer.IDownloadListener;
	using DownloadFileStateEnum = Intuit.Spc.Oip.Messaging.Client.Externalapi.Transfer.DownloadFileStateEnum;


    /// <summary>
    /// Tracks one file download: byte counts, status, error details and listeners. Reaching the
    /// total byte count moves the status to COMPLETED, which later status changes cannot undo.
    /// </summary>
    public class DownloadFileImpl : IDownloadFile
	{
		public DownloadFileImpl(string localName, string remoteName)
		{
			mJobID = "";
			mLocalName = localName;
			mRemoteName = remoteName;
			mListeners = SpcfFactory.Instance.CreateArrayList<object>();
			mBytesTransferred = 0;
			// -1 marks the total as unknown, so PercentComplete reports -1 and a zero-byte
			// transfer does not count as complete until a total is set.
			mBytesTotal = -1;
			mErrorCode = 0;
			mErrorCodeSpecific = 0;
			mErrorDescription = "";
			mStatus = DownloadFileStateEnum.CREATED;
		}

		/// <summary>
		/// Implements the <code>IDownloadFile</code> interface. </summary>
		/// <returns> Job ID from the MESSAGES table this file belongs to, or "" if this is a legacy file. </returns>
		public virtual string JobID
		{
			get
			{
				return mJobID;
			}
			set
			{
				mJobID = value;
			}
		}

		/// <summary>
		/// Implements the <code>IDownloadFile</code> interface. </summary>
		/// <returns> The local name of the file being downloaded to the local machine </returns>
		public virtual string LocalName
		{
			get
			{
				return mLocalName;
			}
		}

		/// <summary>
		/// Implements the <code>IDownloadFile</code> interface. </summary>
		/// <returns> The remote name of the file being downloaded from the remote machine </returns>
		public virtual string RemoteName
		{
			get
			{
				return mRemoteName;
			}
		}

		/// <summary>
		/// Implements the <code>IDownloadFile</code> interface. </summary>
		/// <returns> The total count of bytes that will be transferred </returns>
		public virtual long BytesTotal
		{
			get
			{
				return mBytesTotal;
			}
			set
			{
				mBytesTotal = value;
				// Setting the total equal to the bytes already received completes the download, so
				// the order in which the two counts are restored does not matter.
				if (mBytesTotal == mBytesTransferred)
				{
					Status = DownloadFileStateEnum.COMPLETED;
				}
			}
		}

		/// <summary>
		/// Implements the <code>IDownloadFile</code> interface. </summary>
		/// <returns> The count of bytes transferred so far </returns>
		public virtual long BytesTransferred
		{
			get
			{
				return mBytesTransferred;
			}
			set
			{
				mBytesTransferred = value;
				if (mBytesTotal == mBytesTransferred)
				{
					Status = DownloadFileStateEnum.COMPLETED;
				}
			}
		}

		/// <summary>
		/// Implements the <code>IDownloadFile</code> interface. </summary>
		/// <returns> The Percentage of the file that has been transferred </returns>
		public virtual double PercentComplete
		{
			get
			{
				if (mBytesTotal == -1)
				{
					return -1;
				}
				// Returns a fraction, not a percentage: 512 of 2048 bytes gives 0.25. A total of 0
				// with 0 bytes transferred gives NaN.
				return (double) mBytesTransferred / (double) mBytesTotal;
			}
		}

		/// <summary>
		/// The offset is added as given; a negative value lowers the count, and a count that skips
		/// past the total never triggers completion.
		/// </summary>
		public virtual void AddBytesTransferred(long bytesTransferredOffset)
		{
			mBytesTransferred += bytesTransferredOffset;

			if (mBytesTotal == mBytesTransferred)
			{
				Status = DownloadFileStateEnum.COMPLETED;
			}
		}

		/// <summary>
		/// Implements the <code>IDownloadFile</code> interface. </summary>
		/// <returns> The state of the file's download </returns>
		public virtual DownloadFileStateEnum Status
		{
			get
			{
				return mStatus;
			}
			set
			{
				// COMPLETED is sticky: once set, no later value replaces it through this setter.
				// SetError and Dispose write the field directly and can still leave it.
				if (mStatus != DownloadFileStateEnum.COMPLETED)
				{
					mStatus = value;
				}

				// DISPOSED runs Dispose even when the status is COMPLETED, so the temporary file
				// is deleted and the listeners are cleared in every case.
				if (value == DownloadFileStateEnum.DISPOSED)
				{
					Dispose();
				}
			}
		}

		/// <summary>
		/// Implements the <code>IDownloadFile</code> interface. </summary>
		/// <returns> True if the file has finished transferring, either successfully or otherwise </returns>
		public virtual bool IsCompleted()
		{
			// An error counts as finished even though the byte counts never met.
			if (mStatus == DownloadFileStateEnum.ERROR)
			{
				return true;
			}
			return mBytesTotal == mBytesTransferred;
		}

		/// <summary>
		/// Implements the <code>IDownloadFile</code> interface. </summary>
		/// <returns> The code representing the error which occurred, if any, or 0 if no error has occurred. </returns>
		public virtual int ErrorCode
		{
			get
			{
				return mErrorCode;
			}
			set
			{
				mErrorCode = value;
			}
		}

		/// <summary>
		/// Implements the <code>IDownloadFile</code> interface. </summary>
		/// <returns> The more specific error code, which identifies the type of errorCode, or 0 if no error occurred </returns>
		public virtual int ErrorCodeSpecific
		{
			get
			{
				return mErrorCodeSpecific;
			}
			set
			{
				mErrorCodeSpecific = value;
			}
		}

		/// <summary>
		/// Implements the <code>IDownloadFile</code> interface. </summary>
		/// <returns> The error description if an error occurred, or "" if no error occurred </returns>
		public virtual string ErrorDescription
		{
			get
			{
				return mErrorDescription;
			}
			set
			{
				mErrorDescription = value;
			}
		}

		/// <summary>
		/// Implements the <code>IDownloadFile</code> interface. </summary>
		/// <returns> The time that the error occurred, or null if no error occurred </returns>
		public virtual SpcfCalendar ErrorTime
		{
			get
			{
				return mErrorTime;
			}
			set
			{
				mErrorTime = value;
			}
		}

		/// <summary>
		/// Records the error and sets ERROR directly, bypassing the COMPLETED lock in Status, then
		/// notifies every listener. ErrorCodeSpecific is left unchanged.
		/// </summary>
		public virtual void SetError(int errorCode, string errorDescription)
		{
			mErrorCode = errorCode;
			mErrorDescription = errorDescription;
			mErrorTime = SpcfCalendar.Now;
			mStatus = DownloadFileStateEnum.ERROR;
			for (int i = 0; i < mListeners.Size; i++)
			{
				((IDownloadListener)mListeners.GetItem(i)).NotifyFileError(mJobID, mLocalName, mRemoteName, errorCode, errorDescription);
			}
		}

		/// <summary>
		/// Implements the <code>IDownloadFile</code> interface. </summary>
		/// <returns> The temporary local name of the file, e.g. "c:temp\foo.txt.TMP" </returns>
		public virtual string TemporaryName
		{
			get
			{
				return mTemporaryName;
			}
			set
			{
				mTemporaryName = value;
			}
		}

		/// <summary>
		/// Moves the finished temporary file to the local name, or to a free numbered name. It acts
		/// only when the bytes are complete and the status is COMPLETED, and it always clears the
		/// listeners afterwards.
		/// </summary>
		public virtual void FinalizeFile()
		{
			// Get a reference to our destination file, and one to our temporary download file.
			// If the local file already exists, a free name with a numbered suffix is chosen
			// and the listeners are notified of that name.
			// NOTE: This is a race condition.  The local file may be created by
			// another process between the existence test and the file move.
			string parentFolder = "";
			string fileExtension = "";
			string fileNameWithoutExtension = "";
			int suffixNumber = 0;
			if (mBytesTransferred == mBytesTotal && mStatus == DownloadFileStateEnum.COMPLETED)
			{
				try
				{
					SpcfFile tempDownloadFile = SpcfFile.CreateInstance(mTemporaryName);

					SpcfFile localDestinationFile = SpcfFile.CreateInstance(mLocalName);
					parentFolder = localDestinationFile.Path.Substring(0, localDestinationFile.Path.Length - localDestinationFile.Name.Length);
					fileExtension = localDestinationFile.FileExtension;
					fileNameWithoutExtension = localDestinationFile.Name;
					// Strips the extension by cutting at its last occurrence in the name, so
					// "report.txt" with extension ".txt" leaves "report".
					fileNameWithoutExtension = fileNameWithoutExtension.Substring(0, fileNameWithoutExtension.LastIndexOf(fileExtension));
					if (tempDownloadFile.Exists())
					{
						// Tries "name[1].ext", "name[2].ext" and so on until a name is free, so an
						// existing file is never overwritten by this step.
						while (localDestinationFile.Exists())
						{
							suffixNumber++;
							localDestinationFile = SpcfFile.CreateInstance(parentFolder + fileNameWithoutExtension + "[" + suffixNumber + "]" + fileExtension);
						}
						// Listeners hear about the new path only when a numbered name had to be
						// used.
						if (suffixNumber > 0)
						{
							for (int i = 0; i < mListeners.Size; i++)
							{
								((IDownloadListener)mListeners.GetItem(i)).NotifyFileRenameOnFinalization(mJobID, mLocalName, localDestinationFile.Path);
							}
						}

						// Now do the actual rename.
						tempDownloadFile.Move(localDestinationFile.Path);
						tempDownloadFile = null;
						localDestinationFile = null;
					}
				}
				catch (System.Exception)
				{
					// a couple of error cases buried in the logic above that could cause any one of a number of conditions to be
					// thrown, so we range the whole thing and put a catchall here.
					SetError(90, "File Finalization Error");
				}
			}

			// clear the listeners
			mListeners.Clear();
		}

		/// <summary>
		/// Marks the file DISPOSED and deletes its temporary file. A failed delete is only logged
		/// as a warning, and the listeners are cleared either way.
		/// </summary>
		public virtual void Dispose()
		{
			mStatus = DownloadFileStateEnum.DISPOSED;

			try
			{
				// Delete the temp file, if it exists
				SpcfFile tempDownloadFile = SpcfFile.CreateInstance(mTemporaryName);
				if (tempDownloadFile != null && tempDownloadFile.Exists())
				{
					tempDownloadFile.Delete();
				}
				tempDownloadFile = null;
			}
			catch (System.Exception)
			{
				string warnMsg = "Unable to properly dispose of file [" + mTemporaryName + "]. ";
				warnMsg += "This is not an error, but should be reported as a potential problem.";
				logger.Warn(warnMsg);
			}

			// clear the listeners
			mListeners.Clear();
		}

		/// <summary>
		/// Add a callback listener to this file </summary>
		/// <param name="callback"> listener </param>
		public virtual void AddCallbackListener(IDownloadListener callback)
		{
			// Recreates the list if it is null so a listener can still be added; Clear leaves the
			// list in place.
			if (mListeners == null)
			{
				mListeners = SpcfFactory.Instance.CreateArrayList<object>();
			}
			mListeners.Add(callback);
		}

		public override string ToString()
		{
			// PercentComplete is a fraction, so it is multiplied by 100 here; an unknown total
			// prints -100.
			return mRemoteName + " -> " + mLocalName + "(" + (PercentComplete * 100) + "% complete)";
		}

		public virtual void Utc_setMostRecentHttpHeaderValue(string header)
		{
            mUtcHttpHeaderValue = header;	// we'll leave that up to the recipient to figure out what to do with it
		}
		public virtual string Utc_getMostRecentHttpHeaderValue()
		{
            return mUtcHttpHeaderValue;
		}

		private static SpcfLogger logger = SpcfLogManager.GetLogger(typeof(DownloadFileImpl));

		private string mJobID;
		private string mLocalName;
		private string mRemoteName;
		private string mTemporaryName;
		private long mBytesTransferred;
		private long mBytesTotal;
		private DownloadFileStateEnum mStatus;
		private int mErrorCode;
		private int mErrorCodeSpecific;
		private string mErrorDescription;
		private SpcfCalendar mErrorTime;
		private SpcfArrayList<object> mListeners;
        protected string mUtcHttpHeaderValue;	// value from HTTP header if available
	}
}
