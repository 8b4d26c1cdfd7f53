using System;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Types;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Persistence
{
    /// <summary>
    /// Serializable snapshot of a DeliveryDirectivesImpl for storage.
    /// </summary>
    [Serializable]
    public class DeliveryDirectivesPersistence : Persistable
    {
        private PriorityEnum mPriority;

        public DeliveryDirectivesPersistence(DeliveryDirectivesImpl directives)
        {
            mPriority = directives.Priority;
        }

        public virtual void PreSerialize()
        {
        }

        public virtual void PostSerialize()
        {
        }

        /// <summary>
        /// A new directives object with the stored priority.
        /// </summary>
        public virtual DeliveryDirectivesImpl DeliveryDirectives
        {
            get
            {
                DeliveryDirectivesImpl directives = new DeliveryDirectivesImpl();
                directives.Priority = mPriority;
                return directives;
            }
        }
    }
}
