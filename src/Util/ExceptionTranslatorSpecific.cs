/*
 * Converts a WebException into a NetworkCommunicationException and throws it, adding the HTTP
 * status code when the response is an HTTP one. A null argument returns without throwing.
 */
using System;
using System.Net;
using Intuit.Spc.Foundations.Primary.Logging;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Util 
{
    public class ExceptionTranslatorSpecific 
	{
		private static SpcfLogger logger = SpcfLogManager.GetLogger(typeof(ExceptionTranslatorSpecific));

		public static void TranslateWebException(WebException we) {
			
			if(we != null){
				String msg = "WebException translated to NetworkCommunicationException. See trace for details. ";
				logger.Debug(msg);
				
				msg += "Message: "+we.Message;
				logger.Trace(msg);
				
				NetworkCommunicationException nce = null;
				try	
				{
					// If the response is null, reading StatusCode throws; if it is not HTTP, the
					// cast throws. Either way the catch builds the exception without a status
					// code.
					HttpWebResponse resp = (HttpWebResponse)we.Response;
					nce = new NetworkCommunicationException(we.Message,(int)resp.StatusCode,we);
				}
				catch(Exception ex){
					logger.Info("Unable to add HTTP statuscode to exception. "+ex.Message);
					nce = new NetworkCommunicationException(we.Message,we);
				}

				throw nce;
			}
		}
	}
}
