/*
 * Picks out the reply to one request: a message that contains the request text has that text and
 * any surrounding pipe characters removed.
 */
using System;

namespace PipeComunication.Components
{
    public class ResponseInterpreter
    {
        public string Message;
        private string tempRequestMessage;

        public void OnMessageReceived(string respondMessage)
        {
            try
            {
                if (respondMessage.Contains(tempRequestMessage))
                {
                    // Request GetX and reply GetX|42 give |42, which is trimmed to 42.
                    string receivedResponse = respondMessage.Replace(tempRequestMessage, String.Empty).Trim("|".ToCharArray());
                    Message = receivedResponse;
                }
            }
            catch { }
        }

        public void SetRequestMessage(string requestMessage)
        { tempRequestMessage = requestMessage; }
    }
}
