/*
 * Listens on an inbound named pipe and raises MessageReceived for each framed string it reads.
 * SetReady starts a long-running task that creates the server stream, blocks until a client
 * connects, then reads until a read fails. Control events travel on the same MessageReceived
 * channel: IncomingConnection after a client connects and ServerDisabled after the link drops.
 * Subscribers must tell these apart from peer text.
 */
using CommonComunications;
using log4net;
using System;
using System.IO.Pipes;
using System.Reflection;
using System.Threading.Tasks;

namespace PipeComunication.Common
{
    public class ServerPipe : CommonPipe
    {
        private ILog log = LogManager.GetLogger("File");
        public event Action<string> MessageReceived;
        private string appName;

        public ServerPipe(string pipeName) : base(pipeName)
        {
            appName = Assembly.GetEntryAssembly()?.GetName().Name;
        }

        internal void Disconnect()
        {
            log.Debug("Application: " + appName + ". Close server");
            ((NamedPipeServerStream)clientServerStream).Close();
            clientServerStream.Dispose();
            ConnectionState = EConnectionState.Disconnected;
            // Raised synchronously on the reading thread, unlike the per-message Task.Run
            // dispatch.
            MessageReceived?.Invoke(CommonMessages.ServerDisabled);
        }

        /// <summary>
        /// Runs the listener on its own thread so callers are not blocked while waiting for a
        /// client; it reads for as long as the link lives, which would hold a pool thread.
        /// </summary>
        internal void SetReady()
        {
            Task.Factory.StartNew(ServerMainTask, TaskCreationOptions.LongRunning);
        }

        private void ServerMainTask()
        {
            log.Debug("Application: " + appName + ". ServerMainTask");
            // Only one server instance with this pipe name may exist at a time.
            clientServerStream = new NamedPipeServerStream(pipeName, PipeDirection.In, 1);
            log.Debug("Application: " + appName + ". Server is waiting for connection...");
            ((NamedPipeServerStream)clientServerStream).WaitForConnection();
            log.Debug("Application: " + appName + ". Incoming connection - some client connected to server");
            Task.Run(() => { MessageReceived?.Invoke(CommonMessages.IncomingConnection); });
            ConnectionState = EConnectionState.Connected;
            streamString = new StreamString(clientServerStream);

            while (true)
            {
                try
                {
                    var message = streamString.ReadString();
                    log.Debug("Application: " + appName + ". Received: " + message);
                    // Each message is dispatched on its own task, so handlers may run concurrently
                    // and in a different order from arrival.
                    Task.Run(() => { MessageReceived?.Invoke(message); });
                }
                catch (Exception)
                {
                    Disconnect();
                    break;
                }
            }
        }
    }
}
