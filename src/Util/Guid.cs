/*
 * Produces random id strings and random integers through static helpers that delegate to a single
 * GuidSpecific instance, loaded by class name through reflection on first use and kept in a static
 * field.
 */
using Intuit.Spc.Foundations.Primary.Logging;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception;
using System;
using Intuit.Spc.Oip.Messaging.Client.Core.Util;
using Intuit.Spc.Foundations.Portability.Reflect;
using Intuit.Spc.Foundations.Portability;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Util
{

    public abstract class Guid
    {
        public const int DEFAULT_SIZE = 32;
        private static Guid sSpecific = null;

        public Guid()
        {
            // empty
        }

        public abstract String CreateNewGuid();

        public abstract int GetRandomInt(int maxValue);

        /// <summary>
        /// Concatenates fresh 32-character ids until the result is long enough, then cuts it to
        /// length: for 40, two ids give 64 characters and the first 40 are kept; 0 gives an empty
        /// string, and a negative length makes Substring throw.
        /// </summary>
        public static String Generate(int length)
        {
            SetSpecificInstanceVariable();

            String result = "";
            while (result.Length < length)
            {
                result += sSpecific.CreateNewGuid();
            }
            result = result.Substring(0, length);

            return result;
        }

        public static int RandomInt(int maxValue)
        {
            // Values outside 1 to 999999999 throw a plain Exception before the specific instance
            // is loaded.
            if(maxValue<1 || maxValue > 999999999)
            {
                String msg = "MaxValue provided to Guid.generateInt must be between 1 and 999999999";
                throw new Exception(msg);
            }

            SetSpecificInstanceVariable();
            return sSpecific.GetRandomInt(maxValue);
        }

        /// <exception cref="Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception.InternalDataException"/>
        public virtual int GetRandomIntWithDigitCount(int numDigits)
        {
	        if (numDigits < 1 || numDigits > 8)
	        {
                throw new InternalDataException("numDigits parameter must be >= 1 and <= 8");
	        }

	        // maxValue becomes 10 to the power numDigits: for 3 digits it is 1000, GetRandomInt
	        // gives 0 to 999, and a two-digit result such as 42 is retried recursively, so results
	        // fall in 100 to 999.
	        int maxValue = 1;
	        for (int i = 0; i < numDigits; i++)
            {
                maxValue = maxValue * 10;
            }
	        int result = GetRandomInt(maxValue);

	        if ((("" + result).Length) != numDigits)
	        {
		        // try again
		        return GetRandomIntWithDigitCount(numDigits);
	        }

	        return result;
        }

        public static Guid Utc_getSpecificGuid()
        {
            SetSpecificInstanceVariable();

            return sSpecific;
        }

        private static void SetSpecificInstanceVariable()
        {
            if (sSpecific == null)
            {
                string assemblyName = "";
                // When the platform is not Java, the .NET namespace is used with an assembly name
                // from SpcfClass.CreateAssemblyFullName; otherwise the lowercase package name is
                // used with an empty assembly name.
                string extendedNamespace = "com.intuit.spc.oip.messaging.client.core.util.";

                if (!SpcfSystem.IsJavaPlatform())
                {
                    assemblyName = SpcfClass.CreateAssemblyFullName("Intuit.Spc.Oip.Messaging.Client.Core", typeof(Guid));
                    extendedNamespace = "Intuit.Spc.Oip.Messaging.Client.Core.Util.";
                }

                String className = extendedNamespace + "GuidSpecific";

                sSpecific = (Guid)SpcfClass.CreateInstanceFromName(assemblyName, className);
            }
        }
    }

}
