/*
 * Builds a bundle of two plain-text messages, one HIGH and one LOW, checks and tags it, then
 * stores it as a delivery job in a fresh temporary folder and reads a job back through a queue
 * over the same PersistenceManager. It then generates a test response, raises one received message
 * to HIGHEST, walks the messages by priority while recording each in a message history, and prints
 * the delivered ids per channel.
 */
using System;
using System.IO;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Oip.Messaging.Client.Core;
using Intuit.Spc.Oip.Messaging.Client.Core.Job;
using Intuit.Spc.Oip.Messaging.Client.Core.Persistence;
using Intuit.Spc.Oip.Messaging.Client.Externalapi;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Types;

// The library's example: compose a bundle, store a delivery job and swap it back in, read received
// messages by priority and record them in the message history.
class Program
{
   static void Main()
   {
      BundleImpl bundle = new BundleImpl();
      // One message is added per priority, so the bundle holds two messages, each with its own
      // directives object.
      foreach (PriorityEnum priority in new[] { PriorityEnum.HIGH, PriorityEnum.LOW })
      {
         PayloadImpl payload = new PayloadImpl();
         payload.ContentType = "text/plain";
         payload.PayloadBytes = System.Text.Encoding.UTF8.GetBytes("hello, " + priority);
         DeliveryDirectivesImpl directives = new DeliveryDirectivesImpl();
         directives.Priority = priority;
         bundle.Add(new SendableMessageImpl(payload), directives);
      }
      bundle.AssertIsSubmittable();
      bundle.UpdateMessagesWithDirectives();
      bundle.TagMessagesWithBundleId();
      Console.WriteLine("Bundle " + bundle.BundleId + " is submittable: " + bundle);

      // The GUID in "N" format has no dashes, which makes the folder unique to this run;
      // PersistenceManager creates it when it is missing.
      string folder = Path.Combine(Path.GetTempPath(), "oip-example-" + Guid.NewGuid().ToString("N"));
      PersistenceManager manager = new PersistenceManager(folder);
      DeliveryJob job = new DeliveryJob("broker");
      job.Messages = bundle.MessageList;
      manager.StoreDeliveryJob(job);
      // StoreDeliveryJob writes one file for the job, and the folder is new, so index 0 is that
      // job's file.
      Console.WriteLine("Stored job " + job.JobId + " as " + Path.GetFileName(Directory.GetFiles(folder)[0]));
      ActivelyReloadsJobQueue queue = new ActivelyReloadsJobQueue(manager);
      queue.Pop();
      DeliveryJob reloaded = (DeliveryJob)queue.Pop();
      Console.WriteLine("Swapped back in job " + reloaded.JobId + " with " + reloaded.Messages.Size
                        + " messages, priority " + reloaded.Priority);
      // The recursive delete removes the folder together with any job files still in it.
      Directory.Delete(folder, true);

      GetMessagesResponseImpl response = GetMessagesResponseImpl.GenerateTestInstance(2, 2, "example");
      IChannelMessagesResponse secondChannel = response.GetMessagesForChannel(response.Channels.GetItem(1));
      ((DeliveryDescriptionImpl)secondChannel.ReceivedMessages.GetItem(1).DeliveryDescription).Priority = PriorityEnum.HIGHEST;
      MessageHistory history = MessageHistory.GetMessageHistory("example", "caller");
      Console.WriteLine("Received " + response);
      foreach (IReceivedMessage message in response.MessagesByPriority)
      {
         // The cast is needed because ChannelName is not part of IDeliveryDescription.
         DeliveryDescriptionImpl description = (DeliveryDescriptionImpl)message.DeliveryDescription;
         Console.WriteLine("  " + description.Priority + " " + description.ChannelName + " " + message.MessageId);
         history.AddMessage(description.ChannelName, message.MessageId);
      }
      foreach (string channel in history.AllChannelNameList)
      {
         Console.WriteLine("Delivered on " + channel + ": " + string.Join(", ", history.GetDeliveredMessageIds(channel)));
      }
   }
}
