namespace Intuit.Spc.Oip.Messaging.Client.Externalapi.Factory
{
   /// <summary>Hands out values shared by the whole client.</summary>
   public class OipFactory
   {
      private static int sIncrementValue;

      /// <summary>One higher on every read.</summary>
      public static int NextIncrementValue
      {
         get { return System.Threading.Interlocked.Increment(ref sIncrementValue); }
      }
   }
}
