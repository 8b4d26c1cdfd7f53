/*
 * Builds received-message responses in memory from small helper factories and checks how a
 * response merges and orders messages across its channels. Received, ChannelOf and Response
 * assemble the objects bottom up. Messages get a priority and a 29 January start date, channels
 * hold them, and a response holds the channels plus a separate list of the channel names it reads.
 * The tests read the merged view through MessagesByPriority, FirstMessage and MessageCount, remove
 * a message by id, and check the comparator and the error cases on their own.
 */
using System;
using System.Linq;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Oip.Messaging.Client.Core;
using Intuit.Spc.Oip.Messaging.Client.Core.Job;
using Intuit.Spc.Oip.Messaging.Client.Core.Sort;
using Intuit.Spc.Oip.Messaging.Client.Externalapi;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Types;
using Xunit;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Tests.Messages
{
   public class ReadReceivedMessagesTests
   {
      /// <summary>
      /// Empty context type. The first test expects a request that carries one to print as its
      /// channel name followed by (customContext).
      /// </summary>
      private class CustomContext : IChannelRequestContext
      {
      }

      /// <summary>
      /// Only the year varies between messages, so start-date ordering in these tests comes down to
      /// the year. The id is the value every assertion reads back.
      /// </summary>
      private static ReceivedMessageImpl Received(string id, PriorityEnum priority, int year)
      {
         DeliveryDescriptionImpl description = new DeliveryDescriptionImpl();
         description.Priority = priority;
         description.StartDate = SpcfFactory.Instance.CreateCalendar(year, 1, 29);
         ReceivedMessageImpl message = new ReceivedMessageImpl(id);
         message.DeliveryDescription = description;
         return message;
      }

      private static ChannelMessagesResponseImpl ChannelOf(string name, params ReceivedMessageImpl[] messages)
      {
         ChannelMessagesResponseImpl channel = new ChannelMessagesResponseImpl();
         channel.ChannelName = name;
         foreach (ReceivedMessageImpl message in messages)
         {
            channel.AddReceivedMessage(message);
         }
         return channel;
      }

      /// <summary>
      /// The listed names become ChannelList apart from the channels added, so a test can list a
      /// channel that has no data or add a channel that is not listed.
      /// </summary>
      private static GetMessagesResponseImpl Response(string[] listed, params ChannelMessagesResponseImpl[] channels)
      {
         GetMessagesResponseImpl response = new GetMessagesResponseImpl();
         foreach (ChannelMessagesResponseImpl channel in channels)
         {
            response.AddChannelMessagesResponse(channel);
         }
         SpcfList<string> names = SpcfArrayList<string>.CreateInstance();
         foreach (string name in listed)
         {
            names.Add(name);
         }
         response.ChannelList = names;
         return response;
      }

      /// <summary>
      /// Flattens a collection to its message ids in iteration order, so array assertions check
      /// ordering as well as content.
      /// </summary>
      private static string[] Ids(SpcfCollection<IReceivedMessage> messages)
      {
         return messages.Select(m => m.MessageId).ToArray();
      }

      [Fact]
      public void GetMessagesJob_Response_ReadsMessagesOfAllChannelsByPriorityThenStartDate()
      {
         SpcfList<IChannelMessagesRequest> requests = SpcfArrayList<IChannelMessagesRequest>.CreateInstance();
         requests.Add(new ChannelMessagesRequestImpl("orders", null));
         requests.Add(new ChannelMessagesRequestImpl("news", new CustomContext()));
         GetMessagesJob job = new GetMessagesJob();
         job.ChannelRequests = requests;
         // Expected order traced: HIGH beats MEDIUM beats LOW, and between the two HIGH messages
         // the 2006 start comes before 2007. That gives high2006, high2007, medium, low, whichever
         // channel holds them.
         job.Response = Response(new[] { "orders", "news" },
            ChannelOf("orders", Received("low", PriorityEnum.LOW, 2006), Received("high2007", PriorityEnum.HIGH, 2007)),
            ChannelOf("news", Received("high2006", PriorityEnum.HIGH, 2006), Received("medium", PriorityEnum.MEDIUM, 2005)));

         GetMessagesResponseImpl response = (GetMessagesResponseImpl)job.Response;
         Assert.Equal("orders,news(customContext)", string.Join(",", job.ChannelRequests.Select(r => r.ToString())));
         Assert.Equal(new[] { "high2006", "high2007", "medium", "low" }, Ids(response.MessagesByPriority));
         Assert.Equal("high2006", response.FirstMessage.MessageId);
         Assert.Equal(4, response.MessageCount);
         // Per-channel ids keep insertion order within the channel, unlike the merged priority
         // view.
         Assert.Equal(new[] { "low", "high2007" }, response.GetMessageIdsForChannel("orders").ToArray());
         // Either channel order is accepted because the test does not pin down the order of the
         // channel collection. Each entry is name:count followed by a comma.
         Assert.Contains(response.ToString(), new[] { "GetMessagesResponseImpl[orders:2,news:2,]", "GetMessagesResponseImpl[news:2,orders:2,]" });

         // Removing the head by id also drops it from its channel, so the merged head moves to
         // high2007 and news keeps only medium.
         response.RemoveMessageFromResponse("high2006");
         Assert.Equal("high2007", response.FirstMessage.MessageId);
         Assert.Equal(new[] { "medium" }, response.GetMessageIdsForChannel("news").ToArray());
      }

      [Fact]
      public void ReceivedMessageComparator_PutsHigherPriorityThenEarlierStartThenLowerIdFirst()
      {
         ReceivedMessageComparator comparator = new ReceivedMessageComparator();
         IReceivedMessage high = Received("a", PriorityEnum.HIGH, 2010);
         IReceivedMessage lowEarly = Received("b", PriorityEnum.LOW, 2005);
         IReceivedMessage lowLate = Received("c", PriorityEnum.LOW, 2006);

         Assert.True(comparator.Compare(high, lowEarly) < 0);
         Assert.True(comparator.Compare(lowEarly, high) > 0);
         Assert.True(comparator.Compare(lowEarly, lowLate) < 0);
         Assert.True(comparator.Compare(lowLate, lowEarly) > 0);
         // tie matches lowEarly in priority and year, so the id decides: b sorts before d.
         IReceivedMessage tie = Received("d", PriorityEnum.LOW, 2005);
         Assert.True(comparator.Compare(lowEarly, tie) < 0);
         Assert.True(comparator.Compare(tie, lowEarly) > 0);
         Assert.Equal(0, comparator.Compare(tie, tie));
      }

      [Fact]
      public void GetMessagesResponse_CountsAMessageIdOnceAndReadsOnlyListedChannels()
      {
         // Neither listed channel contributes: empty holds nothing, missing has no data, and
         // unlisted is not in the list. The count is 0 and FirstMessage is null rather than an
         // error.
         GetMessagesResponseImpl response = Response(new[] { "empty", "missing" },
            ChannelOf("empty"), ChannelOf("unlisted", Received("x", PriorityEnum.HIGH, 2006)));
         Assert.Equal(0, response.MessageCount);
         Assert.Null(response.FirstMessage);

         // The id same appears in both channels but is counted once, giving 2. With equal priority
         // and date, the lower id same precedes tie.
         response = Response(new[] { "a", "b" },
            ChannelOf("a", Received("tie", PriorityEnum.LOW, 2006), Received("same", PriorityEnum.LOW, 2006)),
            ChannelOf("b", Received("same", PriorityEnum.LOW, 2006)));
         Assert.Equal(2, response.MessageCount);
         Assert.Equal(new[] { "same", "tie" }, Ids(response.MessagesByPriority));
         response.RemoveMessageFromResponse("same");
         Assert.Equal(new[] { "tie" }, Ids(response.MessagesByPriority));
      }

      [Fact]
      public void GetMessagesResponse_WithEmptyOrNoChannelList_ThrowsOnRead()
      {
         // An empty channel list, or none set on a fresh response, makes reads throw instead of
         // returning nothing, unlike a list naming channels without messages.
         GetMessagesResponseImpl empty = Response(new string[0], ChannelOf("a", Received("m", PriorityEnum.LOW, 2006)));
         Assert.Throws<Exception>(() => empty.MessagesByPriority);
         Assert.Throws<Exception>(() => new GetMessagesResponseImpl().FirstMessage);
      }
   }
}
