/*
 * Checks an ISpcfConfiguration, set through Config, before the SDK starts. Validate reads each
 * required entry in a fixed order: CustomerId, OipServerHost, TargetDomain, PersistencePath,
 * TimeoutMillis, RequireSecureComm. It records one message in the base validator for each problem,
 * and the result is the inverse of ContainsErrorMessages. The trimmed length of a valid CustomerId
 * is carried forward into the combined path length check. Any exception the checks do not expect
 * stops the rest of the checks and is reported against the entry being read.
 */
using System;
using Intuit.Spc.Oip.Messaging.Client.Externalapi;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Util;
using Intuit.Spc.Foundations.Primary.Config;
using Intuit.Spc.Foundations.Portability;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Validate
{
    /// <summary>
    /// Validates the configuration used upon starting up the SDK.
    /// </summary>
    public class ConfigurationValidator : AbstractValidator
    {
        /// <summary>
        /// Must be set through Config before Validate. If it is still null, the first GetString
        /// throws, and the outer catch reports CustomerId as missing or malformed.
        /// </summary>
        private ISpcfConfiguration mConfig;

        public ConfigurationValidator()
            : base()
        { }

        /// <summary>
        /// Validation is performed for the following constraints:
        /// - CustomerId, OipServerHost, TargetDomain, PersistencePath, 
        ///   TimeoutMillis and RequireSecureComm config entries
        ///   are present.
        /// - CustomerId and TargetDomain values are of (OIP) type name.
        /// - OipServerHost must not begin with http:// or https://
        /// - CustomerId is max 8 characters.
        /// - TargetDomain is max 8 characters.
        /// - PersistencePath max length of the chars is 200 minus the 
        ///   length of the CustomerId chars.
        /// </summary>
        public override bool Validate()
        {
            //Can't use translation here at the moment, because messagecatalog usage
            //is dependent on config to return a proper message from the properties file.
            //We therefore hardcode the long debug messages below.
            string entryName = null;
            // The catch below reads entryName, so each check must set entryName before it reads
            // the config; the message then names the right entry.
            try
            {
                // check if values are there
                entryName = "CustomerId";
                if (StringUtil.IsEmptyString(mConfig.GetString(entryName)))
                {
                    var eNameNotPresent = "Config." + entryName + ": Value is empty.";
                    AddValidationErrorMessage(eNameNotPresent);
                }

                // customer id can be max 8 chars
                entryName = "CustomerId";
                // Stays 0 when CustomerId is invalid or too long, so the path check below then
                // counts only the path.
                int customerIdLength = 0;
                if (!StringUtil.IsNameType(mConfig.GetString(entryName)))
                {
                    var eNameNotOipType = "Config." + entryName + ": Value is not of type OIP Name.";
                    AddValidationErrorMessage(eNameNotOipType);
                }
                else if (mConfig.GetString(entryName).Trim().Length > 8)
                {
                    var eCustIdMaxLengthExceeded = "Config." + entryName + ": CustomerId value is max 8 chars.";
                    AddValidationErrorMessage(eCustIdMaxLengthExceeded);
                }
                else
                {
                    customerIdLength = mConfig.GetString(entryName).Trim().Length;
                }

                entryName = "OipServerHost";
                if (StringUtil.IsEmptyString(mConfig.GetString(entryName)))
                {
                    var eNameNotPresent = "Config." + entryName + ": Value is empty.";
                    AddValidationErrorMessage(eNameNotPresent);
                }

                if (mConfig.GetString(entryName).StartsWith("http://") || mConfig.GetString(entryName).StartsWith("https://"))
                {
                    var eHostNameStartsWithHttp = "Config." + entryName + ": Value cannot start with 'http[s]://'";
                    AddValidationErrorMessage(eHostNameStartsWithHttp);
                }

                // There is no separate empty check here; an empty value is caught only if
                // IsNameType rejects it. No length is kept for later checks.
                entryName = "TargetDomain";
                if (!StringUtil.IsNameType(mConfig.GetString(entryName)))
                {
                    var eDomainNotOipType = "Config." + entryName + ": Target domain value not of OIP type name.";
                    AddValidationErrorMessage(eDomainNotOipType);
                }
                else if (mConfig.GetString(entryName).Trim().Length > 8)
                {
                    var eDomainIdMaxLengthExceeded = "Config." + entryName + ": Target domain value is max 8 chars.";
                    AddValidationErrorMessage(eDomainIdMaxLengthExceeded);
                }

                entryName = "PersistencePath";
                int persistencePathLength = 0;
                if (StringUtil.IsEmptyString(mConfig.GetString(entryName)))
                {
                    var ePersistencePathNotPresent = "Config." + entryName + ": No value specified.";
                    AddValidationErrorMessage(ePersistencePathNotPresent);
                }
                else
                {
                    persistencePathLength = mConfig.GetString(entryName).Trim().Length;
                }

                // Example: a trimmed path of 195 chars and a CustomerId of 6 give 201, which is
                // over 200, so the message reports "Your config is: 201."
                int totalLength = persistencePathLength + customerIdLength;
                if (totalLength > 200)
                {
                    string ePathLengthExceeded = "Config.pathlength: Max length for Persistence Path combined ";
                    ePathLengthExceeded += "with CustomerId value is 200 chars. Your config is: " + totalLength + ".";
                    AddValidationErrorMessage(ePathLengthExceeded);
                }

                entryName = "TimeoutMillis";
                // The value read here is thrown away; the check only makes sure it parses. Only
                // SpcfApplicationException is caught here, with its message added; any other
                // exception goes to the outer catch under "TimeoutMillis".
                try
                {
                    mConfig.GetInteger(entryName);
                }
                catch (SpcfApplicationException sae)
                {
                    string eNotParsable = "Config.TimeoutMillis does not ";
                    eNotParsable += "map to a valid value. " + sae.Message;
                    AddValidationErrorMessage(eNotParsable);
                }

                entryName = "RequireSecureComm";
                try
                {
                    // Same pattern as TimeoutMillis: only parseability as a boolean is checked.
                    mConfig.GetBoolean(entryName);
                }
                catch (SpcfApplicationException sae)
                {
                    string eNotBoolean = "Config.RequireSecureComm";
                    eNotBoolean += " does not map to a valid value. " + sae.Message;
                    AddValidationErrorMessage(eNotBoolean);
                }

            }catch (Exception) {
                    // Adds one general message for the entry that was being read when the
                    // exception was thrown.
                    string eNotPresent = "Config value for entry " + entryName + " is missing or malformed.";
                    AddValidationErrorMessage(eNotPresent);
            }
            // Returns false whenever the base validator holds any error message, not only those
            // added in this call.
            return !ContainsErrorMessages();
        }

        /// <returns> the config </returns>
        public virtual ISpcfConfiguration Config
        {
            get
            {
                return mConfig;
            }
            set
            {
                mConfig = value;
            }
        }

    }
}
