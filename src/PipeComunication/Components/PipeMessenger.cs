using CommonComunications;
using log4net;
using PipeComunication.Common;
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace PipeComunication.Components
{
    public class PipeMessenger
    {
        private ILog log = LogManager.GetLogger("File");
        private EConnectionState connectionState;
        private ServerPipe messageReceiver;
        private ClientPipe messageSender;

        /// <summary>
        /// Starts listening at once; connecting out to the peer waits for Start or for the peer's
        /// incoming connection.
        /// </summary>
        public PipeMessenger(string serverName, string clientName)
        {
            ConnectionState = EConnectionState.Disconnected;
            messageReceiver = new ServerPipe(serverName);
            messageReceiver.SetReady();
            messageReceiver.MessageReceived += MessageReceiver_MessageReceived;
            messageReceiver.ConnectionStateChanged += OnPipesConnectionStateChanged;
            messageSender = new ClientPipe(clientName);
            messageSender.ConnectionStateChanged += OnPipesConnectionStateChanged;
        }

        public event EventHandler ConnectionStateChanged;

        /// <summary>
        /// Raises the event only on an actual change, so repeated pipe events with the same
        /// combined state stay silent.
        /// </summary>
        public EConnectionState ConnectionState
        {
            get => connectionState;
            private set
            {
                if (value == connectionState) return;
                connectionState = value;
                ConnectionStateChanged?.Invoke(this, new ConnectionStateChangedEventArgs(ConnectionState));
                log.Debug(Assembly.GetEntryAssembly()?.GetName().Name + ": " + connectionState.ToString());
            }
        }

        public void AddMessageReceiver(Action<string> onMessageReceviedAction)
        { messageReceiver.MessageReceived += onMessageReceviedAction; }

        public void RemoveMessageReceiver(Action<string> onMessageReceviedAction)
        { messageReceiver.MessageReceived -= onMessageReceviedAction; }

        /// <summary>
        /// A failed send restarts the listener, since the peer is treated as gone. One send at a
        /// time (concurrent sends break the framing), the caller's and the Alive reply alike.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void SendMessage(string message)
        {
            if (!messageSender.TrySendMessage(message))
                messageReceiver.SetReady();
        }

        /// <summary>
        /// One attempt at a time: Start and the peer's incoming connection may both call this, and a
        /// second attempt would replace the connected stream with one the peer never accepts.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool TryConnectClientToServer()
        {
            try
            {
                if (messageSender.ConnectionState == EConnectionState.Connected) return true;
                return messageSender.TryConnect() ? true : false;
            }
            catch (Exception ex)
            {
                log.Debug(ex);
                return false;
            }
        }

        /// <summary>
        /// A dropped inbound link is answered with a send attempt and a fresh listener; an incoming
        /// connection triggers connecting back, which gives the two-way link.
        /// </summary>
        private void MessageReceiver_MessageReceived(string message)
        {
            if (message.Equals(CommonMessages.ServerDisabled))
            {
                SendMessage(CommonMessages.Alive);
                messageReceiver.SetReady();
            }
            if (message.Equals(CommonMessages.IncomingConnection))
                if (messageSender.ConnectionState != EConnectionState.Connected)
                    TryConnectClientToServer();
        }

        /// <summary>
        /// Connected only while both directions are connected; either pipe dropping reports
        /// Disconnected.
        /// </summary>
        private void OnPipesConnectionStateChanged(object sender, EventArgs e)
        {
            ConnectionState = (messageReceiver.ConnectionState == EConnectionState.Connected) &&
                (messageSender.ConnectionState == EConnectionState.Connected) ?
                EConnectionState.Connected : EConnectionState.Disconnected;
        }
    }
}
