/*
 * Base for one-shot AMF calls. The constructor opens an AMF3 NetConnection with the given
 * credentials. Subclasses send the call and receive the answer as the IPendingServiceCallback, and
 * Close tears the connection down. Status events that carry an exception are routed to the
 * subclass's Error.
 */
using FluorineFx.Messaging.Api.Service;
using System;
using FluorineFx;
using FluorineFx.Net;

namespace ObdeVex.Model
{
    public abstract class RemoteCall : IPendingServiceCallback
    {
        protected AMFConnection ConnectionDetails;
        public string name;
        public object[] parameters;
        /// <summary>
        /// Each RemoteCall owns its own NetConnection. Close sets it to null, so it must not be
        /// used after the result or error has arrived.
        /// </summary>
        protected NetConnection Connection { get; private set; } = new NetConnection();

        public RemoteCall(AMFConnection c, string name, object[] parameters)
        {
            this.name = name;
            this.parameters = parameters;
            this.ConnectionDetails = c;
            Connection.ObjectEncoding = ObjectEncoding.AMF3;

            Connection.OnConnect += new ConnectHandler(NetConnection_OnConnect);
            Connection.NetStatus += NetConnection_NetStatus;
            Connection.OnDisconnect += new DisconnectHandler(Nc_OnDisconnect);
            Connection.SetCredentials(c.Credentials.Username, c.Credentials.Password);
            // The handlers and credentials are set before Connect, so they are in place from the
            // first event of the connection.
            Connection.Connect(c.URL);
        }

        private void NetConnection_NetStatus(object sender, NetStatusEventArgs e)
        {
            Console.WriteLine("status " + e.Info);
            if (e.Exception != null)
            {
                Error(e.Exception);
            }
        }

        private void NetConnection_OnConnect(object sender, EventArgs e)
        {
            Console.WriteLine("Connect " + e);
        }

        private void Nc_OnDisconnect(object sender, EventArgs e)
        {
            Console.WriteLine("DisConnect " + e);
        }

        internal abstract void Error(Exception exception);

        public abstract void ResultReceived(IPendingServiceCall call);

        protected void Close()
        {
            if (Connection != null)
            {
                Connection.Close();
                Connection = null;
            }
        }
    }
}
