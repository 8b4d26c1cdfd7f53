using System;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Persistence
{
	using Intuit.Spc.Foundations.Portability.Util;
	using DownloadFileStateEnum = Intuit.Spc.Oip.Messaging.Client.Externalapi.Transfer.DownloadFileStateEnum;
	using DownloadFileImpl = Intuit.Spc.Oip.Messaging.Client.Core.Transfer.DownloadFileImpl;


	/// <summary>
	/// This class defines the download queue persistence mechanism for 
	/// storing DownloaderFile instances.
	/// </summary>
	[Serializable]
	public class DownloadFilePersistence : Persistable
	{
		private const long serialVersionUID = 4584886918302773368L;

		/// <summary>
		/// This non-serializable flag is used to verify that the object
		/// construction was logically completed, and thus the payload serialized
		/// is a complete copy of payload state. This is more of a design constraint
		/// and is not applicable to the runtime of this class 
		/// </summary>
		[NonSerialized]
		private bool mIsInitialized;

		/// <summary>
		/// ErrorCodeSpecific and the listeners are not captured, so a restored file starts with 0
		/// and no listeners.
		/// </summary>
		public DownloadFilePersistence(DownloadFileImpl file)
		{
			jobID = file.JobID;
			localName = file.LocalName;
			remoteName = file.RemoteName;
			temporaryName = file.TemporaryName;
			bytesTransferred = file.BytesTransferred;
            bytesTotal = file.BytesTotal;
			status = file.Status;
			errorCode = file.ErrorCode;
			errorDescription = file.ErrorDescription;
			errorTime = file.ErrorTime;
			mIsInitialized = true;
		}

		public virtual void PreSerialize()
		{
			// NOOP
		}

		public virtual void PostSerialize()
		{
			mIsInitialized = true;
		}

		/// <summary>
		/// PAUSED maps to INTERRUPTED, and any state not listed maps to DOWNLOADING. The method
		/// uses only its argument, not the stored status.
		/// </summary>
		public virtual DownloadFileStateEnum GetFileState(DownloadFileStateEnum fileState)
		{
			if (fileState == DownloadFileStateEnum.INTERRUPTED)
			{
				return DownloadFileStateEnum.INTERRUPTED;
			}
			if (fileState == DownloadFileStateEnum.PAUSED)
			{
				return DownloadFileStateEnum.INTERRUPTED;
			}
			if (fileState == DownloadFileStateEnum.COMPLETED)
			{
				return DownloadFileStateEnum.COMPLETED;
			}
			if (fileState == DownloadFileStateEnum.ERROR)
			{
				return DownloadFileStateEnum.ERROR;
			}
			if (fileState == DownloadFileStateEnum.DISPOSED)
			{
				return DownloadFileStateEnum.DISPOSED;
			}
			return DownloadFileStateEnum.DOWNLOADING;
		}

		public virtual DownloadFileImpl DownloadFile
		{
			get
			{
				DownloadFileImpl file = new DownloadFileImpl(localName, remoteName);
				file.JobID = jobID;
				file.TemporaryName = temporaryName;
				// Restoring the byte counts can already set COMPLETED, after which the stored
				// status cannot replace it in the Status setter.
				file.BytesTransferred = bytesTransferred;
                file.BytesTotal = bytesTotal;
				file.ErrorCode = errorCode;
				file.ErrorDescription = errorDescription;
				file.ErrorTime = errorTime;
				// The status is applied last; a stored DISPOSED runs Dispose, which deletes the
				// temporary file.
				file.Status = status;
				return file;
			}
		}

		private string jobID;
		private string localName;
		private string remoteName;
		private string temporaryName;
		private long bytesTransferred;
		private long bytesTotal;
		private DownloadFileStateEnum status;
		private int errorCode;
		private string errorDescription;
		private SpcfCalendar errorTime;
	}
}
