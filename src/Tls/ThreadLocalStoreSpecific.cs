/*
 * Stores values per thread in named data slots: each name maps to one slot for the whole process,
 * while the value in that slot is separate for each thread.
 */
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Oip.Messaging.Client.Core.Tls;
using Intuit.Spc.Oip.Messaging.Client.Externalapi;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Types;
using System;
using System.Threading;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Tls
{
    internal class ThreadLocalStoreSpecific : ThreadLocalStore
    {
        public ThreadLocalStoreSpecific()
            : base()
        {
            // empty
        }

        protected override object GetInternal(string objectName)
        {
            LocalDataStoreSlot localSlot = Thread.GetNamedDataSlot(objectName);
            // A slot never set on this thread gives null.
            return Thread.GetData(localSlot);
        }

        protected override void PutInternal(string objectName, object obj)
        {
            LocalDataStoreSlot localSlot = Thread.GetNamedDataSlot(objectName);
            Thread.SetData(localSlot, obj);
        }
    }

}
