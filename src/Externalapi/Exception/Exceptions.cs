using System.Runtime.Serialization;

namespace Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception
{
   /// <summary>Base of every exception the client throws.</summary>
   [System.Serializable]
   public class OipClientException : System.Exception
   {
      public OipClientException(string message) : base(message) { }

      public OipClientException(string message, System.Exception cause) : base(message, cause) { }

      public OipClientException(SerializationInfo info, StreamingContext context) : base(info, context) { }
   }

   /// <summary>A caller's value breaks the client's rules.</summary>
   [System.Serializable]
   public class InvalidParameterException : OipClientException
   {
      private string mParameterName;

      public InvalidParameterException(string message) : base(message) { }

      public InvalidParameterException(string message, string parameterName) : base(message)
      {
         mParameterName = parameterName;
      }

      public virtual string ParameterName
      {
         get { return mParameterName; }
      }
   }

   /// <summary>The client's own data is not as expected.</summary>
   [System.Serializable]
   public class InternalDataException : OipClientException
   {
      public InternalDataException(string message) : base(message) { }
   }

   /// <summary>Data the client needs can not be reached now.</summary>
   [System.Serializable]
   public class DataNotAccessibleException : OipClientException
   {
      public DataNotAccessibleException(string message) : base(message) { }

      public DataNotAccessibleException(string message, System.Exception cause) : base(message, cause) { }
   }

   /// <summary>A call over the network failed; the HTTP status is kept when a response came back.</summary>
   [System.Serializable]
   public class NetworkCommunicationException : OipClientException
   {
      private int mHttpStatusCode;

      public NetworkCommunicationException(string message, System.Exception cause) : base(message, cause) { }

      public NetworkCommunicationException(string message, int httpStatusCode, System.Exception cause)
         : base(message, cause)
      {
         mHttpStatusCode = httpStatusCode;
      }

      public virtual int HttpStatusCode
      {
         get { return mHttpStatusCode; }
      }
   }
}
