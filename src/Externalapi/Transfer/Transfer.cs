/*
 * Declares the download transfer types: empty marker interfaces for files and jobs, a listener
 * told of file errors, renames and job state changes, a proxy settings holder, and the file, job
 * and priority state enums.
 */
namespace Intuit.Spc.Oip.Messaging.Client.Externalapi.Transfer
{
   public interface IDownloadFile { }
   public interface INewDownloadJob { }
   public interface IQueuedDownloadJob { }

   /// <summary>Told of the changes of a download job and of its files.</summary>
   public interface IDownloadListener
   {
      void NotifyFileError(string jobId, string localName, string remoteName, int errorCode, string errorDescription);
      void NotifyFileRenameOnFinalization(string jobId, string localName, string newLocalName);
      void NotifyJobStatusChange(string jobId, DownloadJobStateEnum previous, DownloadJobStateEnum current);
   }

   /// <summary>The proxy settings a download goes through.</summary>
   public class DownloadProxy
   {
      private string mUsage;
      private string mProxyList;
      private string mBypassList;

      /// <summary>
      /// All three strings are set only here and exposed through getters alone, so a proxy cannot
      /// change after construction.
      /// </summary>
      public DownloadProxy(string usage, string proxyList, string bypassList)
      {
         mUsage = usage;
         mProxyList = proxyList;
         mBypassList = bypassList;
      }

      public virtual string Usage { get { return mUsage; } }
      public virtual string ProxyList { get { return mProxyList; } }
      public virtual string BypassList { get { return mBypassList; } }
   }

   public enum DownloadFileStateEnum
   {
      /// <summary>
      /// Error is an alias with the same value as ERROR (7), so the two compare equal and
      /// Enum.Parse accepts either name.
      /// </summary>
      CREATED, Ready, Pending, DOWNLOADING, PAUSED, INTERRUPTED, COMPLETED, ERROR, Cancelled, DISPOSED,
      Error = ERROR
   }

   /// <summary>
   /// New has value 0, so it is the default of an unset field.
   /// </summary>
   public enum DownloadJobStateEnum { New, Ready, Pending, Complete, Cancelled }

   /// <summary>
   /// Medium is the only member, so default(DownloadPriorityEnum) is Medium.
   /// </summary>
   public enum DownloadPriorityEnum { Medium }
}
