namespace Intuit.Spc.Oip.Messaging.Client.Core.Persistence
{

    /// <summary>
    /// Every implementer of a Persistence subtype should extend this interface </summary>
    public interface Persistable
    {
        /// <summary>
        /// Always call this method BEFORE you serialize the instance otherwise serialization
        /// may fail.  A NOP if the implementation doesn't require preSerialize logic.
        /// </summary>
        void PreSerialize();

        /// <summary>
        /// Always call this method AFTER you serialize the instance.  A NOP if the implementation doesn't require postSerialize logic.
        /// </summary>
        void PostSerialize();
    }
}
