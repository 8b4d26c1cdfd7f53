/*
 * Checks that ExceptionTranslatorSpecific.TranslateWebException throws a
 * NetworkCommunicationException that wraps the WebException. The first test gets a real 404 from
 * an HttpListener on loopback and expects that status to be carried over. The second test expects
 * status 0 and the same message when there is no response, and no exception for null.
 */
using System.Net;
using System.Net.Sockets;
using Intuit.Spc.Oip.Messaging.Client.Core.Util;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception;
using Xunit;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Tests.Config
{
   public class TranslateWebFailureTests
   {
      [Fact]
      public void TranslateWebException_CarriesHttpStatusOfTheResponse()
      {
         // Port 0 lets the OS choose a free port. The probe is stopped right away so HttpListener
         // can bind that port.
         TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
         probe.Start();
         int port = ((IPEndPoint)probe.LocalEndpoint).Port;
         probe.Stop();
         string url = "http://127.0.0.1:" + port + "/";
         using (HttpListener server = new HttpListener())
         {
            server.Prefixes.Add(url);
            server.Start();
            // The callback answers only the first request, with a 404 and no body.
            server.BeginGetContext(ar =>
            {
               HttpListenerContext ctx = server.EndGetContext(ar);
               ctx.Response.StatusCode = 404;
               ctx.Response.Close();
            }, null);

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url + "missing");
            // Without a proxy the request goes straight to the loopback listener.
            request.Proxy = null;
            request.Timeout = 5000;
            // GetResponse throws WebException for the 404, with the response attached to it.
            WebException we = Assert.Throws<WebException>(() => request.GetResponse().Dispose());
            // Disposing the attached response releases the connection once the checks are done.
            using (we.Response)
            {
               // The translator throws its result instead of returning it.
               NetworkCommunicationException nce = Assert.Throws<NetworkCommunicationException>(
                  () => ExceptionTranslatorSpecific.TranslateWebException(we));
               Assert.Equal(404, nce.HttpStatusCode);
               Assert.Same(we, nce.InnerException);
            }
         }
      }

      [Fact]
      public void TranslateWebException_WithoutResponseHasNoStatusAndNullDoesNothing()
      {
         // A WebException built with no response, as a failed connect would be.
         WebException we = new WebException("connect failed", WebExceptionStatus.ConnectFailure);
         NetworkCommunicationException nce = Assert.Throws<NetworkCommunicationException>(
            () => ExceptionTranslatorSpecific.TranslateWebException(we));
         // With no response there is no status, so the code is 0.
         Assert.Equal(0, nce.HttpStatusCode);
         Assert.Same(we, nce.InnerException);
         Assert.Equal("connect failed", nce.Message);

         // Null input returns without throwing.
         ExceptionTranslatorSpecific.TranslateWebException(null);
      }
   }
}
