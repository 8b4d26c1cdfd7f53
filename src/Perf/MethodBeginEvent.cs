using System;
using Intuit.Spc.Foundations.Portability.Util;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Perf
{
	/// <summary>
	/// The start of a method call, stamped when it is created.
	/// </summary>
	public class MethodBeginEvent
	{
		private SpcfCalendar mEventDate = SpcfCalendar.Now;
		private String mMethodName;
		private object[] mParams;

		public virtual SpcfCalendar EventDate {
			get { return mEventDate; }
		}

		public virtual String MethodName {
			get { return mMethodName; }
			set { mMethodName = value; }
		}

		public virtual object[] Params {
			set { mParams = value; }
		}
	}
}
