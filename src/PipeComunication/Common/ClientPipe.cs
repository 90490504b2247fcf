/*
 * Sends length-prefixed strings over an outbound named pipe to a peer on the local machine.
 * TryConnect must succeed first, because it creates both the client stream and the StreamString
 * framer that TrySendMessage writes through. Any connect or send failure goes to Disconnect, which
 * releases the stream and sets ConnectionState to Disconnected, raising the inherited change
 * event.
 */
using CommonComunications;
using log4net;
using PipeComunication.Common;
using System;
using System.IO.Pipes;
using System.Reflection;
using System.Security.Principal;

namespace PipeComunication.Common
{
    public class ClientPipe : CommonPipe
    {
        private ILog log = LogManager.GetLogger("File");
        private string appName;

        public ClientPipe(string pipeName) : base(pipeName)
        {
            // Null when there is no entry assembly; it is used only in log text.
            appName = Assembly.GetEntryAssembly()?.GetName().Name;
        }

        public bool TrySendMessage(string message)
        {
            log.Debug("Application: " + appName + ". Send: " + message);

            bool output = false;
            try
            {
                // If TryConnect never succeeded, streamString is null and this throws, so the
                // catch reports false instead of letting the exception escape.
                streamString.WriteString(message);
                output = true;
            }
            catch (Exception)
            {
                log.Debug("Application: " + appName + ". Can't send : " + message);
                // Afterwards the old StreamString wraps a disposed stream, so later sends fail
                // until TryConnect builds a new one.
                Disconnect();
            }
            return output;
        }

        internal void Disconnect()
        {
            Console.WriteLine("Application: " + appName + ". Close client");
            ((NamedPipeClientStream)clientServerStream)?.Close();
            clientServerStream?.Dispose();
            ConnectionState = EConnectionState.Disconnected;
        }

        /// <summary>
        /// Waits up to 1 second for the peer's server; on any failure the stream is released and
        /// the state set to Disconnected.
        /// </summary>
        internal bool TryConnect()
        {
            try
            {
                // Write-only, on the local machine, and the server may impersonate this client.
                clientServerStream = new NamedPipeClientStream(".", pipeName, PipeDirection.Out, PipeOptions.None, TokenImpersonationLevel.Impersonation);
                ((NamedPipeClientStream)clientServerStream).Connect(1000);
                streamString = new StreamString(clientServerStream);
                log.Debug("Application: " + appName + ". Outcoming connection");
                ConnectionState = EConnectionState.Connected;
                return true;
            }
            catch (TimeoutException)
            {
                log.Debug("Application: " + appName + ". Timeout when client was tring to connnect to server");
                Disconnect();
                return false;
            }
            catch (Exception ex)
            {
                log.Debug("Application: " + appName + ". Exception " + ex.Message);
                Disconnect();
                return false;
            }
        }
    }
}
