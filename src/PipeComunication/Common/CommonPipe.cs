/*
 * Holds the state the client and server pipes share: the pipe name, the stream, the string framer,
 * and a connection state that notifies subscribers.
 */
using CommonComunications;
using System;
using System.IO.Pipes;

namespace PipeComunication.Common
{
    public abstract class CommonPipe
    {
        protected PipeStream clientServerStream;
        protected string pipeName;
        protected StreamString streamString;
        private EConnectionState connectionState;

        public CommonPipe(string pipeName)
        {
            this.pipeName = pipeName;
        }

        public event EventHandler ConnectionStateChanged;

        public EConnectionState ConnectionState
        {
            get => connectionState;
            protected set
            {
                // Setting the same state again raises nothing, and the event fires on whichever
                // thread made the change.
                if (value == connectionState) return;
                connectionState = value;
                ConnectionStateChanged?.Invoke(this, new ConnectionStateChangedEventArgs(ConnectionState));
            }
        }

        public override string ToString()
        {
            return pipeName;
        }
    }
}
