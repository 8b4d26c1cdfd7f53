namespace Intuit.Spc.Oip.Messaging.Client.Externalapi.Listener
{
   /// <summary>Told of the progress of an API call.</summary>
   public interface IApiCallListener { }

   /// <summary>A listener that ignores every call.</summary>
   public class ApiCallEmptyListener : IApiCallListener { }

   /// <summary>A listener of message sending that ignores every call.</summary>
   public class SendMessagesEmptyListener : IApiCallListener { }
}
