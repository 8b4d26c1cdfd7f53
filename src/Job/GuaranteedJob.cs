/*
 * Job variant tied to the broker id passed to its constructor. It adds an abandoned flag, which
 * starts false and changes only through its setter. Id generation and status come from the base
 * job.
 */
using System;
using Intuit.Spc.Foundations.Primary.Logging;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Job 
{
	public class GuaranteedJob : AbstractJob 
	{
		private static SpcfLogger logger = SpcfLogManager.GetLogger(typeof(GuaranteedJob));
		
		protected String mOipBrokerId;
		protected bool mHasBeenAbandoned;
	    
		public GuaranteedJob (String oipBrokerId) {
			
			mOipBrokerId = oipBrokerId;
			
		}
		
		#region -- Properties --
		
		public virtual String OipBrokerId {

			get{
				return mOipBrokerId;
			}
			set {
				mOipBrokerId = value;
			}
		}
		
		public virtual bool HasBeenAbandoned {
			get {
				return mHasBeenAbandoned;
			}
			set {
				mHasBeenAbandoned = value;
			}
		}
		
		#endregion
	}
}
