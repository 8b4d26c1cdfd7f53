// Small replacement of the portability library that the client imports (Intuit.Spc.Foundations); hands on to .NET.
using System.Collections.Generic;
using System.Globalization;
using Intuit.Spc.Foundations.Portability;

namespace Intuit.Spc.Foundations.Primary.Config
{
   public interface ISpcfImmutableConfiguration
   {
      /// <summary>The value, or null when the key is absent.</summary>
      string GetString(string key);

      /// <summary>Throws SpcfApplicationException when the key is absent or not an int.</summary>
      int GetInteger(string key);

      /// <summary>Throws SpcfApplicationException when the key is absent or not "true"/"false".</summary>
      bool GetBoolean(string key);
   }

   public interface ISpcfConfiguration : ISpcfImmutableConfiguration
   {
      void SetString(string key, string value);

      void SetInteger(string key, int value);

      void SetBoolean(string key, bool value);
   }

   /// <summary>A configuration held in a dictionary of strings.</summary>
   public class SpcfInMemoryConfiguration : ISpcfConfiguration
   {
      private Dictionary<string, string> mValues = new Dictionary<string, string>();

      public virtual string GetString(string key)
      {
         string value;
         return mValues.TryGetValue(key, out value) ? value : null;
      }

      public virtual int GetInteger(string key)
      {
         int result;
         if (!int.TryParse(GetPresent(key), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out result))
         {
            throw new SpcfApplicationException("Configuration value for " + key + " is not an integer: " + GetString(key));
         }
         return result;
      }

      public virtual bool GetBoolean(string key)
      {
         bool result;
         if (!bool.TryParse(GetPresent(key), out result))
         {
            throw new SpcfApplicationException("Configuration value for " + key + " is not a boolean: " + GetString(key));
         }
         return result;
      }

      public virtual void SetString(string key, string value)
      {
         mValues[key] = value;
      }

      public virtual void SetInteger(string key, int value)
      {
         mValues[key] = value.ToString(CultureInfo.InvariantCulture);
      }

      public virtual void SetBoolean(string key, bool value)
      {
         mValues[key] = value ? "true" : "false";
      }

      private string GetPresent(string key)
      {
         string value = GetString(key);
         if (value == null)
         {
            throw new SpcfApplicationException("Configuration value for " + key + " is missing.");
         }
         return value;
      }
   }
}

namespace Intuit.Spc.Foundations.Primary.Config.Util
{
   /// <summary>A read-only view of a configuration.</summary>
   public class SpcfImmutableConfigurationWrapper : ISpcfImmutableConfiguration
   {
      private ISpcfConfiguration mConfig;

      public SpcfImmutableConfigurationWrapper(ISpcfConfiguration config)
      {
         mConfig = config;
      }

      public virtual string GetString(string key)
      {
         return mConfig.GetString(key);
      }

      public virtual int GetInteger(string key)
      {
         return mConfig.GetInteger(key);
      }

      public virtual bool GetBoolean(string key)
      {
         return mConfig.GetBoolean(key);
      }
   }
}
