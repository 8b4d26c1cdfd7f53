using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Collections;
using System;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Persistence
{
   
    /// <summary>
    /// This class implements a persistence subclass that wraps a HashMap
    /// <para>
    /// Note that intriguingly this object need not be exclusion wrapped because it
    /// will only be created once and only once for the entire application.
    /// </para>
    /// </summary>
    [Serializable]
    public class PersistableMap : Persistable
    {
        private const long serialVersionUID = 9178628516220367421L;
        /// <summary>
        /// The map is created when the object is, and only its contents change after that.
        /// </summary>
        private SpcfHashMap<object, object> mMap = SpcfFactory.Instance.CreateHashMap<object, object>();

        public PersistableMap()
        {
        }

        /// <summary>
        /// Nothing to prepare; the map's contents are serialized as they are.
        /// </summary>
        public virtual void PreSerialize()
        {
            // As of this writing, a NOP
        }

        public virtual void PostSerialize()
        {
            // As of this writing, a NOP
        }

        /// <summary>
        /// Returns the live map, so changes made by callers are what gets persisted.
        /// </summary>
        public virtual SpcfHashMap<object, object> Map
        {
            get
            {
                return mMap;
            }
        }

    }
}
