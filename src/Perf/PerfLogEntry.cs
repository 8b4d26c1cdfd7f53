/*
 * Performance log record that turns a method's begin and end events into one pipe-separated line
 * and parses such lines back. Dehydrate writes five fields: format version, thread name, method
 * name, end time and duration in milliseconds. Hydrate reads the same fields but keeps the
 * duration as text, which DurationInt parses on demand.
 */
using System;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Util;
using Intuit.Spc.Foundations.Portability.Text;
using Intuit.Spc.Foundations.Primary;
using Intuit.Spc.Foundations.Primary.Logging;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Perf 
{
	public class PerfLogEntry 
	{
		internal MethodBeginEvent beginEvent;
		internal MethodEndEvent endEvent;
		internal String threadName;
		internal String logFormatVersion;
		internal SpcfCalendar eventDate;
		internal String duration;
		internal String methodName;
		
		public PerfLogEntry () {
			
		}
		
		/// <summary>
		/// Both events must be set. The method name comes from the begin event and the date from
		/// the end event. Example: begin at 1000 ms and end at 1250 ms gives a last field of 250.
		/// </summary>
		public virtual String Dehydrate () {
			
			SpcfStringBuilder line = SpcfStringBuilder.CreateInstance();
			
			line.Append(logFormatVersion+"|");
			line.Append(threadName+"|");
			line.Append(beginEvent.MethodName+"|");
			line.Append(SpcfDateFormat.Format(endEvent.EventDate, PerfLog.LOG_DATE_FORMAT_10)+"|");
			long milliDuration = endEvent.EventDate.TimeInMilliseconds 
			                     - beginEvent.EventDate.TimeInMilliseconds;
			line.Append(milliDuration);
			
			return line.ToString ();
		}
		
		/// <summary>
		/// Text before the first occurrence of the version string is dropped, so any prefix on the
		/// line is skipped. If the version is absent, IndexOf returns -1 and Substring throws.
		/// Fewer than five fields make the indexing throw. Entries built here carry no begin or end
		/// events, so Dehydrate cannot run on them.
		/// </summary>
		public static PerfLogEntry Hydrate (String logLine, String lfVersion) {
			
			int start = logLine.IndexOf(lfVersion);
			String entryString = logLine.Substring(start);
			
			String[] parts = SpcfStringUtil.Split(entryString, "\\|");
			
			PerfLogEntry logEntry = new PerfLogEntry ();
			logEntry.LogFormatVersion = parts[0];
			logEntry.ThreadName = parts[1];
			logEntry.MethodName = parts[2];
			logEntry.EventDate = SpcfDateFormat.Parse(parts[3], PerfLog.LOG_DATE_FORMAT_10);
			logEntry.Duration = parts[4];
			
			return logEntry;
		}
		
		#region #----- Properties

		public virtual MethodBeginEvent BeginEvent {
			get {
				return this.beginEvent;
			}
			set {
				this.beginEvent = value;
			}
		}

		public virtual MethodEndEvent EndEvent {
			get {
				return this.endEvent;
			}
			set {
				this.endEvent = value;
			}
		}

		public virtual String ThreadName {
			get {
				return this.threadName;
			}
			set {
				this.threadName = value;
			}
		}

		public virtual String LogFormatVersion {
			get {
				return this.logFormatVersion;
			}
			set {
				this.logFormatVersion = value;
			}
		}
		
		public virtual String Duration {
			get {
				return this.duration;
			}
			set {
				this.duration = value;
			}
		}
		
		/// <summary>
		/// Parses the stored text again on every read.
		/// </summary>
		public virtual int DurationInt {
			get {
				return SpcfInteger.ParseInt(this.duration);
			}
		}
		
		public virtual SpcfCalendar EventDate {
			get {
				return this.eventDate;
			}
			set {
				this.eventDate = value;
			}
		}
		
		public virtual String MethodName {
			get {
				return methodName;
			}
			set {
				methodName = value;
			}
		}

		#endregion
		
		private static SpcfLogger logger = SpcfLogManager.GetLogger(typeof(PerfLogEntry));
	}
}
