namespace Intuit.Spc.Oip.Messaging.Client.Core.Job
{


	/// <summary>
	/// This class documents the API for an implementation to be a FIFO queue - namely
	/// for DeliveryJob's on which we invoke OIP Delivery Flow. It's intended that it's
	/// usable multi-threaded, so when implementing this interface, concurrency/thread
	/// issues should be addressed.
	/// </summary>
	public interface IJobQueue
	{

		/// <summary>
		/// Enqueue a job onto the back of the queue. </summary>
		/// <param name="job"> </param>
		void Push(AbstractJob job);

		/// <summary>
		/// Return the first job in position zero on the queue. </summary>
		/// <returns> first job or null if none. </returns>
		AbstractJob Pop();

		/// <summary>
		/// Return the first job in position zero on the queue without removing. </summary>
		/// <returns> job at position zero or null if none available </returns>
		AbstractJob Peek();

		/// <summary>
		/// Removes all DeliveryJobs where the clazz ( DeliveryJob.clazz ) member equals the
		/// string passed in. This is an important method to be used by client applications
		/// allowing them to flush the queue of unwanted DeliveryJobs. </summary>
		/// <param name="className"> - the DeliveryJob's clazz which identifies the client from which this
		/// DeliveryJob originated. </param>
		/// <returns> the count of DeliveryJobs removed. </returns>
		int ClearJobsOfType(string className);

		/// <summary>
		/// Returns the size of the queue. </summary>
		/// <returns> the size of the queue </returns>
		int Size {get;}
	}

}
