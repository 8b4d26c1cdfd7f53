using System;
using System.Collections.Generic;
using System.IO;
using Intuit.Spc.Foundations.Portability.Io;
using Intuit.Spc.Foundations.Primary.Logging;
using Intuit.Spc.Oip.Messaging.Client.Core.Job;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Persistence
{
    /// <summary>
    /// Stores delivery jobs as files in the persistence folder and swaps them back in, highest
    /// priority first.
    /// </summary>
    public class PersistenceManager
    {
        private static SpcfLogger logger = SpcfLogManager.GetLogger(typeof(PersistenceManager));

        private String mPersistenceDir;

        /// <summary>
        /// Creates the folder when it is missing.
        /// </summary>
        public PersistenceManager(String persistenceDir)
        {
            mPersistenceDir = persistenceDir;
            try
            {
                Directory.CreateDirectory(persistenceDir);
            }
            catch (System.Exception e)
            {
                logger.Error("Unable to create persistence directory " + persistenceDir, e);
                throw new OIPClientPersistenceException("Unable to create persistence directory " + persistenceDir,
                                                        OIPClientPersistenceException.DIRECTORY_CREATION_FAILURE);
            }
        }

        /// <summary>
        /// Writes the job to its own file; a job that can not be persisted is refused.
        /// </summary>
        public virtual void StoreDeliveryJob(DeliveryJob job)
        {
            DeliveryJobPersistence.AssertIsPersistable(job);
            DeliveryJobPersistence persistence = new DeliveryJobPersistence(job);
            String path = DeliveryJobFilename.Generate(job, mPersistenceDir, null);
            new PersistenceSerializer(path).Store(persistence);
        }

        /// <summary>
        /// The stored job of highest priority, its file deleted; null when none is stored.
        /// </summary>
        public virtual DeliveryJob NextDeliveryJob
        {
            get
            {
                List<object> files = new List<object>();
                foreach (String path in Directory.GetFiles(mPersistenceDir, "J-*"))
                {
                    files.Add(SpcfFile.CreateFile(path));
                }
                if (files.Count == 0)
                {
                    return null;
                }

                // Larger extensions come first and HIGHEST is written as 0, so the last is next.
                files.Sort(new FileNameComparator());
                SpcfFile next = (SpcfFile)files[files.Count - 1];
                DeliveryJob job;
                try
                {
                    DeliveryJobPersistence persistence = (DeliveryJobPersistence)new PersistenceSerializer(next.Path).Load();
                    job = persistence.DeliveryJobObject;
                }
                catch (System.Exception e)
                {
                    throw new PersistenceRetrievalException("Unable to read delivery job file " + next.Path, e);
                }
                next.Delete();
                return job;
            }
        }
    }
}
