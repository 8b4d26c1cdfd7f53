/*
 * An exception for persistence failures that carries an integer error code alongside the message
 * and an optional inner exception. The four code values live in public static fields, and a
 * serialization round trip writes them together with the instance code in GetObjectData and reads
 * them back in the deserialization constructor.
 */
using System;
using System.Runtime.Serialization;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Persistence
{
    [Serializable]
    public class OIPClientPersistenceException : OipClientException
    {
        private const long serialVersionUID = -8651834541742287828L;

        /**
       * The attributes of this exception
       */
        public static int ALREADY_INITIALIZED = 1;
        public static int NEVER_INITIALIZED = 2;
        public static int DIRECTORY_CREATION_FAILURE = 3;
        public static int DIRECTORY_NONEXISTENT = 4;

        //Error Code of Exception
        private int mErrorCode;

        /// <summary>
        /// Deserialization constructor. It reads the four codes into the static fields, so
        /// deserializing one exception sets them for all instances, and restores mErrorCode.
        /// </summary>
        public OIPClientPersistenceException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            mErrorCode = info.GetInt32("mErrorCode");
            ALREADY_INITIALIZED = info.GetInt32("ALREADY_INITIALIZED");
            NEVER_INITIALIZED = info.GetInt32("NEVER_INITIALIZED");
            DIRECTORY_CREATION_FAILURE = info.GetInt32("DIRECTORY_CREATION_FAILURE");
            DIRECTORY_NONEXISTENT = info.GetInt32("DIRECTORY_NONEXISTENT");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data is written first, then each value under the same names the
            // deserialization constructor reads; renaming either side breaks the round trip.
            base.GetObjectData(info, context);
            info.AddValue("ALREADY_INITIALIZED", ALREADY_INITIALIZED);
            info.AddValue("NEVER_INITIALIZED", NEVER_INITIALIZED);
            info.AddValue("DIRECTORY_CREATION_FAILURE", DIRECTORY_CREATION_FAILURE);
            info.AddValue("DIRECTORY_NONEXISTENT", DIRECTORY_NONEXISTENT);
            info.AddValue("mErrorCode", mErrorCode);
        }

        public OIPClientPersistenceException(String strCause) : base(strCause)
        {
            // Constructors that take no explicit code set -1, which matches none of the four
            // defined codes.
            mErrorCode = -1;
        }

        public OIPClientPersistenceException(String strCause, int errorCode) : base(strCause)
        {
            mErrorCode = errorCode;
        }

        public OIPClientPersistenceException(String strCause, System.Exception associatedException)
          : base(strCause, associatedException)
        {
            mErrorCode = -1;
        }

        /// <summary>
        /// Returns the code given to the constructor, the deserialized value, or -1 when none was
        /// given.
        /// </summary>
        public virtual int ErrorCode
        {
            get { return mErrorCode; }
        }
    }
}
