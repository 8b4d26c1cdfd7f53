/*
 * Builds and parses the on-disk names of delivery job files. Generate joins the path, a J prefix,
 * job id, broker id, a numeric status and a checksum with dashes, then adds a numeric priority as
 * the extension, and rejects names over 260 characters. The constructor takes such a name apart
 * again, keeping the name without its path plus the job id and broker id; status, checksum and
 * priority are not read back.
 */
using System;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Primary.Logging;
using Intuit.Spc.Oip.Messaging.Client.Core.Job;
using Intuit.Spc.Oip.Messaging.Client.Externalapi;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Types;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Persistence
{
    public class DeliveryJobFilename
    {
        static private SpcfLogger logger = SpcfLogManager.GetLogger(typeof(DeliveryJobFilename));

        protected String mFilename;

        /// <summary>
        /// The file name with any leading directory removed; it equals mFilename when no separator
        /// is present.
        /// </summary>
        protected String mNoPathFilename;

        protected String mJobId;

        protected String mOipBrokerId;

        ///<summary>
        /// Generate a standard filename for a Job
        /// 
        /// Generated filename format = J-$jobId-$broker-$status-$checksum.$priority
        ///</summary>
        public static String Generate(DeliveryJob job, String perPath, String checkSumIfKnown)
        {
	        SpcfParamValidator.CheckIsNotNull(job, "job");

	        String checksumAsString;

	        // A null checksum is written as the literal "CHECKSUM-REPLACE", whose own dash adds
	        // one more segment; the constructor does not mind, since it reads only the first two
	        // fields after the prefix.
	        if (checkSumIfKnown != null)
		        checksumAsString = checkSumIfKnown;
	        else
		        checksumAsString = "CHECKSUM-REPLACE";

	        // since the sort order needs to display higher priorities first,
	        // we need to reverse the ordinal value
	        int priorityOrdinal = ConvertJobPriority(job.Priority);

	        int statusOrdinal = ConvertJobStatus(job.JobStatus);

	        SpcfStringBuilder filename = SpcfFactory.Instance.CreateStringBuilder();
	        filename.Append(perPath);
	        filename.Append(SpcfSystem.FileSeparator);
	        filename.Append("J");
	        filename.Append("-");
	        filename.Append(job.JobId);
	        filename.Append("-");
	        filename.Append(job.OipBrokerId);
            filename.Append("-");
            filename.Append(statusOrdinal);
            filename.Append("-");
            filename.Append(checksumAsString);
            filename.Append(".");
            // For example, path "q", separator "/", job id "7", broker "b1", status PENDING, no
            // checksum and priority HIGH give "q/J-7-b1-1-CHECKSUM-REPLACE.1".
            filename.Append(priorityOrdinal);

            // The whole name, path included, must fit in 260 characters or CheckIsTrue rejects it.
            bool lengthOk = filename.Length <= 260;
            SpcfParamValidator.CheckIsTrue(lengthOk,"Generated FileName is too long");

            return filename.ToString();
        }

        ///<summary>
        /// This constructor splits an already created DeliveryJobFilename into the original components
        ///</summary>
        public DeliveryJobFilename(String filename)
        {
            mFilename = filename;
	        int lastSlash = filename.LastIndexOf(SpcfSystem.FileSeparator);
	        if (lastSlash != -1)
            {
                // increment by file separator length as there could be a multi character separator.
		        lastSlash += SpcfSystem.FileSeparator.Length;
                mNoPathFilename = filename.Substring(lastSlash);
            }
	        else
            {
                mNoPathFilename = filename;
            }


	        String delimiter = "-";
	        int delimiterLength = delimiter.Length;

	        // Collect the dash delimited values
	        String remainingNoPathFilename = mNoPathFilename;

	        // Skips everything up to and including the first dash, the "J-" prefix for names made
	        // by Generate; job ids and broker ids must not contain a dash, or the fields below are
	        // cut in the wrong place.
	        int fileTypeIndex = remainingNoPathFilename.IndexOf("-");
	        remainingNoPathFilename = remainingNoPathFilename.Substring(fileTypeIndex + delimiterLength);

	        int jobIdIndex = remainingNoPathFilename.IndexOf("-");
	        // For "q/J-7-b1-1-abc.1" this gives job id "7" and then broker id "b1"; a name with
	        // fewer than three dashes makes Substring throw ArgumentOutOfRangeException.
	        mJobId = remainingNoPathFilename.Substring(0, jobIdIndex);
	        remainingNoPathFilename = remainingNoPathFilename.Substring(jobIdIndex + delimiterLength);

	        int brokerIdIndex = remainingNoPathFilename.IndexOf("-");
	        mOipBrokerId = remainingNoPathFilename.Substring(0, brokerIdIndex);
        }

        /// <summary>
        /// Maps priorities to extension digits in reverse order: HIGHEST becomes 0, HIGH 1, MEDIUM
        /// 2, LOW 3, LOWEST 4, and any other value falls back to 2.
        /// </summary>
        private static int ConvertJobPriority(PriorityEnum priority)
        {
            const int BROKER_JOB_PRIORITY_LOWEST_INT = 0;
            const int BROKER_JOB_PRIORITY_LOW_INT = 1;
            const int BROKER_JOB_PRIORITY_MEDIUM_INT = 2;
            const int BROKER_JOB_PRIORITY_HIGH_INT = 3;
            const int BROKER_JOB_PRIORITY_HIGHEST_INT = 4;

            int priorityOrdinal = BROKER_JOB_PRIORITY_MEDIUM_INT;

	        if (priority == PriorityEnum.HIGHEST)
            {
                priorityOrdinal = BROKER_JOB_PRIORITY_LOWEST_INT;
            }
	        else if (priority == PriorityEnum.HIGH)
            {
                priorityOrdinal = BROKER_JOB_PRIORITY_LOW_INT;
            }
	        else if (priority == PriorityEnum.MEDIUM)
            {
                // default is MEDIUM
                priorityOrdinal = BROKER_JOB_PRIORITY_MEDIUM_INT;
            }
	        else if (priority == PriorityEnum.LOW)
            {
                priorityOrdinal = BROKER_JOB_PRIORITY_HIGH_INT;
            }
	        else if (priority == PriorityEnum.LOWEST)
            {
                priorityOrdinal = BROKER_JOB_PRIORITY_HIGHEST_INT;
            }

	        return priorityOrdinal;
        }

        /// <summary>
        /// Compares the status text ordinally with the AbstractJob status constants: NEW gives 0,
        /// PENDING 1, COMPLETE 3, CANCELLED 4, ERROR 5, and anything else gives 0.
        /// </summary>
        private static int ConvertJobStatus(String jobStatus)
        {
	        const int BROKER_JOB_STATUS_NEW_INT = 0;
	        const int BROKER_JOB_STATUS_PENDING_INT = 1;
	        const int BROKER_JOB_STATUS_COMPLETED_INT = 3;
	        const int BROKER_JOB_STATUS_CANCELLED_INT = 4;
	        const int BROKER_JOB_STATUS_ERROR_INT = 5;

	        int statusOrdinal = BROKER_JOB_STATUS_NEW_INT;

	        if (string.CompareOrdinal(jobStatus, AbstractJob.STATUS_NEW) == 0)
            {
                statusOrdinal = BROKER_JOB_STATUS_NEW_INT;
            }
	        else if (string.CompareOrdinal(jobStatus, AbstractJob.STATUS_PENDING) == 0)
            {
                statusOrdinal = BROKER_JOB_STATUS_PENDING_INT;
            }
	        else if (string.CompareOrdinal(jobStatus, AbstractJob.STATUS_COMPLETE) == 0)
            {
                statusOrdinal = BROKER_JOB_STATUS_COMPLETED_INT;
            }
	        else if (string.CompareOrdinal(jobStatus, AbstractJob.STATUS_CANCELLED) == 0)
            {
                statusOrdinal = BROKER_JOB_STATUS_CANCELLED_INT;
            }
	        else if (string.CompareOrdinal(jobStatus, AbstractJob.STATUS_ERROR) == 0)
            {
                statusOrdinal = BROKER_JOB_STATUS_ERROR_INT;
            }

	        return statusOrdinal;
        }

        /// <summary>
        /// The broker id and job id are set only by the parsing constructor.
        /// </summary>
        virtual public String OipBrokerId
        {
            get
            {
		        return mOipBrokerId;
            }
        }

        virtual public String JobId
        {
            get
            {
		        return mJobId;
            }
        }

        virtual public String NoPathFilename
        {
            get
            {
		        return mNoPathFilename;
            }
        }
    }
}
