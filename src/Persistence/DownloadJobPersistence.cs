/*
 * Turns a DownloadJobImpl into a serializable snapshot and rebuilds a job from it. The constructor
 * copies the job's scalar fields and proxy settings into private fields, and wraps each of the
 * job's files in a DownloadFilePersistence. PreSerialize and PostSerialize pass the serialization
 * hooks on to every wrapped file. The DownloadJob property then builds a new job from the stored
 * values.
 */
using System;
using Intuit.Spc.Oip.Messaging.Client.Core.Transfer;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Transfer;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Portability.Util;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Persistence
{
    /// <summary>
    /// Represents a persistable DownloadJob.
    /// </summary>
    [Serializable()]
    public class DownloadJobPersistence : Persistable
    {
        private const long serialVersionUID = 7362664796180551146L;

        private string jobID;
        private string owner;
        private DownloadPriorityEnum priority;
        private DownloadJobStateEnum status;
        private string displayName;
        /// <summary>
        /// Copied from the job as-is and given back unchanged by DownloadJob.
        /// </summary>
        private int noProgressTimeout;
        private SpcfCalendar creationTime;
        private SpcfCalendar completionTime;
        private SpcfArrayList<object> files;
        /// <summary>
        /// The proxy is stored as three strings rather than as a DownloadProxy object, and
        /// DownloadJob builds a new proxy from them.
        /// </summary>
        private string proxyUsage;
        private string proxyList;
        private string proxyBypassList;

        /// <summary>
        /// Left out of serialization, so a deserialized instance holds false until PostSerialize
        /// runs.
        /// </summary>
        [NonSerialized()]
        private bool mIsInitialized;

        public DownloadJobPersistence(DownloadJobImpl job)
        {
            this.jobID = job.ID;
            this.owner = job.Owner;
            this.priority = job.Priority;
            this.status = job.Status;
            this.displayName = job.DisplayName;
            this.noProgressTimeout = job.NoProgressTimeout;
            this.creationTime = job.CreationTime;
            this.completionTime = job.CompletionTime;
            // A fresh list is created here, so the snapshot's later changes to its file list do
            // not touch the job's own collection.
            this.files = SpcfFactory.Instance.CreateArrayList<object>();
            // job.Proxy is dereferenced with no check, so the job must have a proxy set.
            this.proxyUsage = job.Proxy.Usage;
            this.proxyList = job.Proxy.ProxyList;
            this.proxyBypassList = job.Proxy.BypassList;
            
            var iterator = job.Files.Iterator;
            while (iterator.HasNext())
            {
                // Every entry in job.Files must be a DownloadFileImpl, or the cast throws
                // InvalidCastException and construction fails.
                var dlFile = (DownloadFileImpl)iterator.Next();
                var dlFilePers = new DownloadFilePersistence(dlFile);
                this.files.Add(dlFilePers);
            }
            this.mIsInitialized = true;
        }

        public virtual void PreSerialize()
        {
            // Walks the files in list order and calls PreSerialize on each one.
            for (var i = 0; i < this.files.Size; ++i)
            {
                ((DownloadFilePersistence)this.files.GetItem(i)).PreSerialize();
            }
        }

        public virtual void PostSerialize()
        {
            for (var i = 0; i < this.files.Size; ++i)
            {
                ((DownloadFilePersistence)this.files.GetItem(i)).PostSerialize();
            }
            // Set only after every file has finished its own PostSerialize.
            this.mIsInitialized = true;
        }

        /// <returns> the DownloadJobImpl </returns>
        public virtual DownloadJobImpl DownloadJob
        {
            get
            {
                // Each read builds a new DownloadJobImpl, so two reads give two separate jobs.
                var job = new DownloadJobImpl();
                job.ID = this.jobID;
                job.Owner = this.owner;
                job.Priority = this.priority;
                job.Status = this.status;
                job.DisplayName = this.displayName;
                job.NoProgressTimeout = this.noProgressTimeout;
                job.CreationTime = this.creationTime;
                job.CompletionTime = this.completionTime;
                
                var proxy = new DownloadProxy(this.proxyUsage, this.proxyList, this.proxyBypassList);
                job.Proxy = proxy;
                
                // A null file list gives a job with no files, not an exception.
                if (this.files != null)
                {
                    var iterator = this.files.Iterator;
                    while (iterator.HasNext())
                    {
                        var dlFilePers = (DownloadFilePersistence)iterator.Next();
                        // Null entries are skipped, so the rebuilt job may hold fewer files than
                        // the list has slots.
                        if (dlFilePers != null)
                            job.AddFile(dlFilePers.DownloadFile);
                    }
                }
                return job;
            }
        }
    }
}
