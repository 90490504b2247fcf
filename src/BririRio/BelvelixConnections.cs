/*
 * Defines the two abstractions the transport rests on. A BelvelixConnector describes how to reach
 * a box, and its Connect opens a BelvelixConnection, the byte-stream link that implements
 * IDeviceComm for device code. LocalBelvelixConnector reaches the box by IP over TCP, while
 * RemoteBelvelixConnector uses a WebSocket at a base URL plus a token. In both, Connect returns a
 * link that is already connected. Connector equality rests on IP or Token only, not on Box.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Net.Sockets;
using Bralera.Hardware.Audiometer;
using log4net;

namespace BririRio
{
	/// <summary>
	/// In the shown subclasses, Read() returns whatever is buffered without waiting, Read(count)
	/// waits for count bytes, and Queue reports how many bytes are buffered.
	/// </summary>
	public abstract class BelvelixConnection : IDeviceComm, IDisposable
	{
		public abstract void CheckConnection();

		public abstract void Close();

		public abstract void Dispose();

		public abstract bool IsConnected();

		public abstract bool Open();

		public abstract void Purge();

		public abstract uint Queue();

		public abstract byte[] Read();

		public abstract byte[] Read(uint count);

		public abstract void SetHW(bool a, bool b);

		public abstract void Write(byte[] data);		
	}

	public abstract class BelvelixConnector
	{
		public DateTime Seen
		{
			get; private set;
		}

        public BelveLix Box
        {
            get;
            set;
        }

        /// <summary>
        /// Implementations return a connected link; a failure to connect surfaces as an exception
        /// from this call.
        /// </summary>
        public abstract BelvelixConnection Connect();
	}

    public class LocalBelvelixConnector : BelvelixConnector
    {
        public IPAddress IP
        {
            get;
            set;
        }

        public override BelvelixConnection Connect()
        {
            LocalConnection l = new LocalConnection(this);
            l.Connect();
            return l;
        }

        public override bool Equals(object obj)
        {
            // Two local connectors match when their IPs are equal, whatever box they point to.
            return object.Equals((obj as LocalBelvelixConnector)?.IP, IP);
        }

        public override int GetHashCode()
        {
            return IP?.GetHashCode() ?? 0 ;
        }
    }

    public class RemoteBelvelixConnector : BelvelixConnector
    {
        public string BaseUrl
        {
            get;
            set;
        }

        public string Token
        {
            get;
            set;
        }

        public override BelvelixConnection Connect()
        {
            RemoteConnection r = new RemoteConnection(this);
            r.Connect();
            return r;
        }

        public override bool Equals(object obj)
        {
            // Two remote connectors match when their tokens are equal, whatever BaseUrl or box
            // they hold.
            return (obj as RemoteBelvelixConnector)?.Token == Token;
        }

        public override int GetHashCode()
        {
            return Token?.GetHashCode() ?? 0;
        }
    }

}
