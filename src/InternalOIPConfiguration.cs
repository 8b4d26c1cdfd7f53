/*
 * Holds the OIP client settings and moves them to and from the Spcf configuration store.
 * PopulateFromSpcfConfiguration reads each setting by key, GenerateISpcfConfiguration writes the
 * same eight keys into a new in-memory configuration and returns it wrapped as immutable, and
 * ToString lists them as text. Because both directions use the same keys, a generated
 * configuration can be passed back into PopulateFromSpcfConfiguration to rebuild an equal set of
 * values.
 */
using Intuit.Spc.Foundations.Primary.Config;
using Intuit.Spc.Foundations.Primary.Config.Util;

namespace Intuit.Spc.Oip.Messaging.Client.Core
{
	public class InternalOIPConfiguration : IInternalOIPConfiguration
	{
		protected string mCustomerId;
		protected string mPublicHost;
		protected string mOipServerHost;
		protected string mTargetDomain;
		protected string mPersistencePath;
		protected int mAsyncThreadDelay;
		/// <summary>
		/// Stays -1 until a value is set directly or read from configuration.
		/// </summary>
		protected int mTimeoutMillis = -1;
		/// <summary>
		/// Secure communication and stubbed server calls both start as true until set or populated.
		/// </summary>
		protected bool mRequireSecureComm = true;
		protected bool mStubServerCalls = true;


		public InternalOIPConfiguration()
		{
		}

		/// <summary>
		/// Overwrites all eight settings, including those with defaults; the StubOutServerCalls
		/// value comes from the key StubServerCalls, the same key GenerateISpcfConfiguration
		/// writes.
		/// </summary>
		public virtual void PopulateFromSpcfConfiguration(ISpcfConfiguration spcfConfig)
		{
			this.CustomerId = spcfConfig.GetString("CustomerId");
			this.OipServerHost = spcfConfig.GetString("OipServerHost");
			this.TargetDomain = spcfConfig.GetString("TargetDomain");
			this.PersistencePath = spcfConfig.GetString("PersistencePath");
			this.TimeoutMillis = spcfConfig.GetInteger("TimeoutMillis");
			this.StubOutServerCalls = spcfConfig.GetBoolean("StubServerCalls");
			this.RequireSecureComm = spcfConfig.GetBoolean("RequireSecureComm");
			this.AsyncThreadDelay = spcfConfig.GetInteger("AsyncThreadDelay");
		}

		/// <summary>
		/// The in-memory configuration is built locally and never kept, so property changes made
		/// here afterwards do not alter the returned configuration.
		/// </summary>
		public virtual ISpcfImmutableConfiguration GenerateISpcfConfiguration()
		{
			ISpcfConfiguration spcfConfig = new SpcfInMemoryConfiguration();

			spcfConfig.SetString("CustomerId", CustomerId);
			spcfConfig.SetString("OipServerHost", OipServerHost);
			spcfConfig.SetString("TargetDomain", TargetDomain);
			spcfConfig.SetString("PersistencePath", PersistencePath);
			spcfConfig.SetInteger("TimeoutMillis", TimeoutMillis);
			spcfConfig.SetBoolean("StubServerCalls", StubOutServerCalls);
			spcfConfig.SetBoolean("RequireSecureComm", RequireSecureComm);
			spcfConfig.SetInteger("AsyncThreadDelay", AsyncThreadDelay);


			return new SpcfImmutableConfigurationWrapper(spcfConfig);
		}


		/// <summary>
		/// Every entry ends with ", ", the last one too, so a fresh instance ends with
		/// "ASYNC_THREAD_DELAY=0, ".
		/// </summary>
		public override string ToString()
		{
			string ret = "CUSTOMER_ID=" + CustomerId + ", ";
			ret += "OIP_SERVER_HOST=" + OipServerHost + ", ";
			ret += "TARGET_DOMAIN=" + TargetDomain + ", ";
			ret += "PERSISTENCE_PATH=" + PersistencePath + ", ";
			ret += "TIMEOUT_MILLIS=" + TimeoutMillis + ", ";
			ret += "STUB_SERVER_CALLS=" + StubOutServerCalls + ", ";
			ret += "REQUIRE_SECURE_COMM=" + RequireSecureComm + ", ";
			ret += "ASYNC_THREAD_DELAY=" + AsyncThreadDelay + ", ";
			return ret;
		}

		public virtual string CustomerId
		{
			get
			{
				return this.mCustomerId;
			}
			set
			{
				this.mCustomerId = value;
			}
		}


		public virtual string OipServerHost
		{
			get
			{
				return this.mOipServerHost;
			}
			set
			{
				this.mOipServerHost = value;
			}
		}


		public virtual string TargetDomain
		{
			get
			{
				return this.mTargetDomain;
			}
			set
			{
				this.mTargetDomain = value;
			}
		}


		public virtual bool StubOutServerCalls
		{
			get
			{
				return this.mStubServerCalls;
			}
			set
			{
				this.mStubServerCalls = value;
			}
		}


		public virtual string PersistencePath
		{
			get
			{
				return this.mPersistencePath;
			}
			set
			{
				this.mPersistencePath = value;
			}
		}


		public virtual int TimeoutMillis
		{
			get
			{
				return this.mTimeoutMillis;
			}
			set
			{
				this.mTimeoutMillis = value;
			}
		}


		public virtual bool RequireSecureComm
		{
			get
			{
				return this.mRequireSecureComm;
			}
			set
			{
				this.mRequireSecureComm = value;
			}
		}


		public virtual int AsyncThreadDelay
		{
			get
			{
				return this.mAsyncThreadDelay;
			}
			set
			{
				this.mAsyncThreadDelay = value;
			}
		}

	}
}
