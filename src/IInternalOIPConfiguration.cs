namespace Intuit.Spc.Oip.Messaging.Client.Core
{

	/// <summary>
	/// Declares methods that all OIP Configuration classes maintain.
	/// </summary>
	public interface IInternalOIPConfiguration
	{

		/// <summary>
		/// Read-only view; InternalOIPConfiguration also provides setters and config
		/// round-tripping.
		/// </summary>
		string OipServerHost {get;}
		string CustomerId {get;}
		string TargetDomain {get;}
		string PersistencePath {get;}
		int TimeoutMillis {get;}
		bool RequireSecureComm {get;}
		int AsyncThreadDelay {get;}
		bool StubOutServerCalls {get;}

	}

}
