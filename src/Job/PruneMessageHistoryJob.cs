#region Namespace Declarations

using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Portability.Util;
using Intuit.Spc.Foundations.Primary.Config;
using Intuit.Spc.Foundations.Primary.Logging;
using Intuit.Spc.Oip.Messaging.Client.Core.Persistence;
using Intuit.Spc.Oip.Messaging.Client.Externalapi;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception;

#endregion

namespace Intuit.Spc.Oip.Messaging.Client.Core.Job
{
	/// <summary>
	/// PruneMessageHistoryJob Class
	/// Key Classes and Interfaces:
	/// <see cref="AbstractJob"/>
	///
	/// ===================================================================================
	/// Details:
	/// <p>  
	/// A job that prunes the message history once it reaches the history size threshold.
	/// </p> 
	/// </summary>
	
	public class PruneMessageHistoryJob : AbstractJob
	{
		#region Public Constructors
		
		/// <summary>
		/// All pruning behaviour comes from AbstractJob; this class adds only the size threshold.
		/// </summary>
		public PruneMessageHistoryJob()
		{
		}
		
		#endregion

		#region Properties
		
		public virtual int HistorySizeThreshold
		{
			// Pruning starts once the message history reaches 100 entries; overriding this
			// property changes the trigger point.
			get {return PRUNE_TRIGGER_HISTORY_SIZE;}
		}
		
		#endregion
		
		#region Variables

		/// <value>PRUNE_TRIGGER_HISTORY_SIZE</value>	
		private const int PRUNE_TRIGGER_HISTORY_SIZE = 100;

		/// <value>logger</value>	
		private static SpcfLogger logger = 
			SpcfLogManager.GetLogger (typeof (PruneMessageHistoryJob));

			#endregion

	}
}
