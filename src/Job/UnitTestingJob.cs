/*
 * Defines a job type with no behavior beyond its base class.
 */
namespace Intuit.Spc.Oip.Messaging.Client.Core.Job
{

	public class UnitTestingJob : AbstractJob
	{
		public UnitTestingJob()
		{
		}
	}

}
