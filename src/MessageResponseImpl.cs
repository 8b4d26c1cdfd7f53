/*
 * Pairs the id of a sent message with the response type it got, both fixed at construction, and
 * carries an optional detail text that can be set later.
 */
using System;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Types;

namespace Intuit.Spc.Oip.Messaging.Client.Core
{
   /// <summary>
   /// The answer given for one sent message.
   /// </summary>
   public class MessageResponseImpl
   {
      private string mSourceMessageId;
      private MessageResponseEnum mType;
      /// <summary>
      /// The constructor leaves this unset, so Detail is null until a caller assigns it.
      /// </summary>
      private string mDetail;

      public MessageResponseImpl(string sourceMessageId, MessageResponseEnum type)
      {
         mSourceMessageId = sourceMessageId;
         mType = type;
      }

      public virtual string SourceMessageId
      {
         get { return mSourceMessageId; }
      }

      public virtual MessageResponseEnum Type
      {
         get { return mType; }
      }

      public virtual string Detail
      {
         get { return mDetail; }
         set { mDetail = value; }
      }
   }
}
