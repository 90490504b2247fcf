/*
 * Gives an application a two-way link to a peer through PipeMessenger and delivers every received
 * message to the handler given at construction. Start makes the outbound connection. The
 * request-response methods attach a ResponseInterpreter for a while, send the request, then poll
 * until a received message containing the request text appears or the wait expires. They return
 * null if no message matched, and the caller's handler still receives those replies as well.
 */
using Bralera.Common.Logging;
using PipeComunication.Common;
using PipeComunication.Components;
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace PipeComunication
{
    public class TwoWayPipeComunicationControler
    {
        private PipeMessenger pipeMessenger;
        private ILogger logger;

        public TwoWayPipeComunicationControler(string serverName, string clientName, Action<string> onMessageReceived, EventHandler onConnectionStateChanged)
        {
            pipeMessenger = new PipeMessenger(serverName, clientName);
            pipeMessenger.AddMessageReceiver(onMessageReceived);
            pipeMessenger.ConnectionStateChanged += onConnectionStateChanged;
            logger = new Logger("File");
        }

        public void EnqueueMessage(string message)
        {
            pipeMessenger.SendMessage(message);
        }

        public string EnqueueMessageWaitForResponse(string message)
        {
            ResponseInterpreter interpreter = new ResponseInterpreter();
            // The receiver and the request text are set before sending so a fast reply is not lost.
            pipeMessenger.AddMessageReceiver(interpreter.OnMessageReceived);
            interpreter.SetRequestMessage(message);
            EnqueueMessage(message);
            // Sixty checks 250 ms apart block the calling thread for up to about 15 seconds.
            for (int i = 0; i < 60; i++)
            {
                if (!String.IsNullOrEmpty(interpreter.Message)) break;
                Thread.Sleep(250);
            }
            // Detached afterwards so this interpreter stops inspecting later traffic.
            pipeMessenger.RemoveMessageReceiver(interpreter.OnMessageReceived);
            logger.Log(LogType.Info, "Application: " + Assembly.GetEntryAssembly()?.GetName().Name + "Response for : " + message + " is :" + interpreter.Message);
            return interpreter.Message;
        }

        /// <summary>
        /// Waits at most 10 seconds; on timeout the polling task ends too.
        /// </summary>
        public async Task<string> EnqueueMessageWaitForResponseAsync(string message)
        {
            ResponseInterpreter responseInterpreter = new ResponseInterpreter();
            pipeMessenger.AddMessageReceiver(responseInterpreter.OnMessageReceived);
            responseInterpreter.SetRequestMessage(message);
            EnqueueMessage(message);
            // The clock starts after the send, so the wait covers only the reply.
            Task timeout = Task.Delay(10000);
            Task checkRespond = Task.Run(() =>
            {
                // Checks every 100 ms and blocks a pool thread while it waits.
                do { Task.Delay(100).Wait(); }
                while (String.IsNullOrEmpty(responseInterpreter.Message) && !timeout.IsCompleted);
            });
            await Task.WhenAny(timeout, checkRespond);
            pipeMessenger.RemoveMessageReceiver(responseInterpreter.OnMessageReceived);
            logger.Log(LogType.Debug, "Return response: " + message);
            return responseInterpreter.Message;
        }

        public void Start()
        {
            // The PipeMessenger constructor already starts the listening side, so this only opens
            // the outbound pipe.
            pipeMessenger.TryConnectClientToServer();
        }
    }
}
