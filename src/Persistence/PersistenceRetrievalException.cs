using System;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Persistence
{
    /// <summary>
    /// A stored object could not be read back.
    /// </summary>
    [Serializable]
    public class PersistenceRetrievalException : OIPClientPersistenceException
    {
        public PersistenceRetrievalException(String strCause, System.Exception associatedException)
            : base(strCause, associatedException)
        {
        }
    }
}
