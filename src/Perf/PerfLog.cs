using Intuit.Spc.Foundations.Primary.Logging;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Threading;
using Intuit.Spc.Oip.Messaging.Client.Core.Tls;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Perf
{
    /// <summary>
    /// This class implements a poor-mans PerfLog, for use in capturing performance data on
    /// various methods defined in this code base. To do so, it relies on configuration of a
    /// SpcfLogger as follows:
    /// 
    /// <para>
    /// In order for this to provide logging, a logger named <code>(PerfLog.LOGGER_NAME)</code> needs to be defined by
    /// the program requesting performance statistics. Additionally, <code>EnableObservation()</code> must be
    /// called for logging to be enabled. This is intended to have *minimal* impact on performance when
    /// not observing. When (normally) not observing, the <code>sObservePerformance</code> flag is false, and
    /// the following return immediately:
    /// <blockquote>
    ///   <pre>MethodStartInternal( )<br />MethodEndInternal( )<br />SubmitLogEntryForEventPair( )</pre>
    /// </blockquote>
    /// </para>
    /// 
    /// <para>
    /// The static convenience methods MethodStart()/MethodEnd() are intended to be used at the beginning
    /// and end of methods or threads of interest. They perform the process of getting or creating the
    /// thread-local PerfLog instance prior to delegating to the instance's <code>MethodStartInternal()</code>
    /// and <code>MethodEndInternal()</code> methods. When the <code>MethodEnd()</code> detects that the method
    /// name and params of the end event match the <code>MethodStart()</code> event, a log entry is generated.
    /// </para>
    /// 
    /// <para>
    /// Calls to MethodStart()/MethodEnd() need not be paired; if the matching Methods don't match, no log entry is
    /// generated.
    /// </para>
    /// </summary>
    public class PerfLog
    {
        /// <summary>
        /// Defines the version of the log output format
        /// </summary>
        public const string LOG_FORMAT_VERSION = "oip-pl#1.0";

        /// <summary>
        /// Constant used in the log format to designate calendar formatting.
        /// "S" means number of milliseconds since January 1, 1970 UTC
        /// </summary>
        public const string LOG_DATE_FORMAT_10 = "S";

        /// <summary>
        /// Overall switch used to disable performance perfLog for the Client.
        /// </summary>
        internal static bool sObservePerformance = false;
     
        //=================== Begin Instance Methods==================================
    
       
        /// <summary>
        /// Name of the thread the log activity appears on </summary>
        internal string mThreadName;
    
        /// <summary>
        /// Pending Begin Event (if any) that has not been paired with an END event to capture </summary>
        internal MethodBeginEvent mBeginEvent;
    
        internal MethodEndEvent mEndEvent;

        /// <summary>
        /// The application setting turns observation on before the first use.
        /// </summary>
        static PerfLog()
        {
            if (global::Core.Properties.Settings.Default.Intuit_Spc_Oip_Messaging_Client_Perf_EnableObservation)
            {
                EnableObservation();
            }
        }

        /// <summary>
        /// When this flag is true, we can log; otherwise, all operations are no-ops designed to be fast with no-observer.
        /// </summary>
        public static void EnableObservation()
        {
            // The perf log always goes to this fixed file at Debug level.
            string LOG_FILE_PATH = "C:\\temp\\OipClientPerformance.log";
            // This logger name must stay the same as the one used in SubmitLogEntryForEventPair,
            // or entries go to an unconfigured logger.
            SpcfLogManager.ConfigureLogger("com.intuit.spc.oip.client.PerformanceLog", LOG_FILE_PATH, SpcfLevel.Debug, false);
            // The flag is set only after the logger is configured, so the first entry already has
            // somewhere to go.
            sObservePerformance = true;
        }

        public static void DisableObservation()
        {
            sObservePerformance = false;
        }

        public static bool IsObserving()
        {
            return sObservePerformance;
        }

        //=================== Begin Static Convenience Methods==================================

        public static void MethodStart(string methodName, object[] ps)
        {
            // Each thread keeps its own PerfLog under the key "PerfLog", so begin and end pairing
            // is per thread and needs no locking.
            PerfLog log = (PerfLog) ThreadLocalStore.Get("PerfLog");
            if (log == null)
            {
                // Created even when not observing, so the thread's name is captured on its first
                // call.
                log = new PerfLog(SpcfThread.CurrentThread.Name);
                ThreadLocalStore.Put("PerfLog", log);
            }

            log.MethodStartInternal(methodName, ps);
        }

        public static void MethodEnd(string methodName)
        {
            PerfLog log = (PerfLog) ThreadLocalStore.Get("PerfLog");
            // An end with no earlier start on this thread does nothing and creates no instance.
            if (log != null)
            {
                log.MethodEndInternal(methodName);
            }
        }
        //=================== End Static Methods==================================
        
       /// <summary>
       /// We want to CREATE through effectively a static interface, so keep this c'tor internal
       /// </summary>
       /// <param name="threadName"></param>
        internal PerfLog(string threadName)
        {
            this.mThreadName = threadName;
        }
   

        /// <summary>
        /// Log a MethodBeginEvent - Ignored if we've already received a Begin event or are not observing </summary>
        /// <param name="methodName"> </param>
        /// <param name="ps"> </param>
        internal virtual void MethodStartInternal(string methodName, object[] ps)
        {
            // Only the outermost start is kept; nested starts are dropped until a matching end
            // clears it.
            if (!sObservePerformance || mBeginEvent != null)
            {
                return;
            }

            mBeginEvent = new MethodBeginEvent();
            mBeginEvent.MethodName = methodName;
            mBeginEvent.Params = ps;
        }
    
        /// <summary>
        /// Log a MethodEndEvent - Ignored if we're not currently observing,
        /// If we get an End event without a pending Begin event, or if the End
        /// event seems to be capturing a different method, its a NOP
        /// </summary>
        /// <param name="methodName"> </param>
        internal virtual void MethodEndInternal(string methodName)
        {
            if (!sObservePerformance)
            {
                return;
            }

            // The end event is timestamped before the comparison, so the measured time covers the
            // whole span up to this call.
            mEndEvent = new MethodEndEvent();
            mEndEvent.MethodName = methodName;

            // A mismatched end leaves the pending begin in place, so its own later end can still
            // pair with it.
            if (!mEndEvent.IsSameMethod(mBeginEvent))
            {
                return;
            }

            SubmitLogEntryForEventPair(mBeginEvent, mEndEvent);
            // Clearing the begin lets the next MethodStart on this thread be recorded.
            mBeginEvent = null;
        }

        /// <summary>
        /// Generates the PerfLog Entry that goes on the PerfLog </summary>
        /// <param name="begin"> </param>
        /// <param name="end"> </param>
        internal virtual void SubmitLogEntryForEventPair(MethodBeginEvent begin, MethodEndEvent end)
        {
            PerfLogEntry entry = new PerfLogEntry();
            entry.BeginEvent = begin;
            entry.EndEvent = end;
            entry.ThreadName = mThreadName;
            entry.LogFormatVersion = LOG_FORMAT_VERSION;

            // Each pair becomes one text line tagged with LOG_FORMAT_VERSION so readers can tell
            // which format it uses.
            string str = entry.Dehydrate();

            SpcfLogger logger = SpcfLogManager.GetLogger("com.intuit.spc.oip.client.PerformanceLog");
            logger.Info(str);
        }

    }
}
