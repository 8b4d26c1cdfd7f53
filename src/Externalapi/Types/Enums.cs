namespace Intuit.Spc.Oip.Messaging.Client.Externalapi.Types
{
   public enum ChannelTypeEnum { BROADCAST, ROUTED }

   /// <summary>Message priorities in ascending order; callers compare the underlying values.</summary>
   public enum PriorityEnum
   {
      NONE, LOWEST, LOW, MEDIUM, HIGH, HIGHEST,
      low = LOW, AVERAGE = MEDIUM, Medium = MEDIUM
   }

   public enum MessageResponseEnum
   {
      ACCEPTED, Success, DeficientPayload, FailureInternalServerError, FailureMessageLost,
      FailureMessageSentToDeadLetter
   }
}
