using System;
using Intuit.Spc.Oip.Messaging.Client.Externalapi;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Types;

namespace Intuit.Spc.Oip.Messaging.Client.Core
{
   /// <summary>
   /// How an outgoing message is to be delivered; the priority starts at AVERAGE.
   /// </summary>
   public class DeliveryDirectivesImpl : IDeliveryDirectives
   {
      private PriorityEnum mPriority = PriorityEnum.AVERAGE;

      public static DeliveryDirectivesImpl GenerateTestInstance()
      {
         DeliveryDirectivesImpl result = new DeliveryDirectivesImpl();
         result.Priority = PriorityEnum.MEDIUM;
         return result;
      }

      /// <summary>
      /// A message can not be sent without a priority.
      /// </summary>
      public virtual void AssertIsSubmittable()
      {
         if (mPriority == PriorityEnum.NONE)
         {
            string msg = "DeliveryDirectives priority is required, but is NONE.";
            throw new InvalidParameterException(msg, "IDeliveryDirectives.Priority");
         }
      }

      public virtual PriorityEnum Priority
      {
         get { return mPriority; }
         set { mPriority = value; }
      }
   }
}
