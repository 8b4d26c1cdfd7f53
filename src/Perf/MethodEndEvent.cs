using System;
using Intuit.Spc.Foundations.Portability.Util;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Perf
{
	/// <summary>
	/// The end of a method call, stamped when it is created.
	/// </summary>
	public class MethodEndEvent
	{
		private SpcfCalendar mEventDate = SpcfCalendar.Now;
		private String mMethodName;

		public virtual SpcfCalendar EventDate {
			get { return mEventDate; }
		}

		public virtual String MethodName {
			get { return mMethodName; }
			set { mMethodName = value; }
		}

		/// <summary>
		/// Whether this end closes the given start: false for no start, else whether the method
		/// names are equal.
		/// </summary>
		public virtual bool IsSameMethod(MethodBeginEvent begin)
		{
			if (begin == null) {
				return false;
			}
			return String.Equals(mMethodName, begin.MethodName);
		}
	}
}
