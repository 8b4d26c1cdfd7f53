/*
 * Holds a product's name and version, and an in-memory client context whose two maps share their
 * keys, so each key has a value and a value type.
 */
using Intuit.Spc.Foundations.Portability.Collections;

namespace Intuit.Spc.Oip.Messaging.Client.Externalapi.Impl
{
   /// <summary>A product known by name and version.</summary>
   public class SimpleProduct : IProduct
   {
      private string mName;
      private string mVersion;

      public SimpleProduct(string name, string version)
      {
         mName = name;
         mVersion = version;
      }
   }

   /// <summary>A client context held in memory: each key has a value and a value type.</summary>
   public class SimpleClientContext : IClientContext
   {
      private SpcfHashMap<string, string> mValues = SpcfHashMap<string, string>.CreateInstance();
      private SpcfHashMap<string, string> mValueTypes = SpcfHashMap<string, string>.CreateInstance();

      public virtual void Set(string key, string value, string valueType)
      {
         // SpcfHashMap.Add replaces an existing entry, so calling Set again for a key overwrites
         // both its value and its type.
         mValues.Add(key, value);
         mValueTypes.Add(key, valueType);
      }

      public virtual SpcfCollection<string> KeyList()
      {
         // KeyList copies the keys into a new list, so changing the result does not change the
         // context.
         return mValues.KeyList;
      }

      public virtual string Get(string key)
      {
         // A null or unknown key returns null rather than throwing.
         return mValues.GetItem(key);
      }

      public virtual string GetValueType(string key)
      {
         return mValueTypes.GetItem(key);
      }
   }
}
