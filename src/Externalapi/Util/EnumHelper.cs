using Intuit.Spc.Oip.Messaging.Client.Externalapi.Types;

namespace Intuit.Spc.Oip.Messaging.Client.Externalapi.Util
{
   /// <summary>Turns stored enum names back into values.</summary>
   public class EnumHelper
   {
      /// <summary>The member of that name; for null the default, ACCEPTED.</summary>
      public static MessageResponseEnum ValueOfMessageResponse(string name)
      {
         if (name == null)
         {
            return default(MessageResponseEnum);
         }
         return (MessageResponseEnum)System.Enum.Parse(typeof(MessageResponseEnum), name);
      }
   }
}
