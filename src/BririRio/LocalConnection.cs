/*
 * Talks to a box on the LAN over a raw TCP connection to port 23. Connect must run before any
 * other member, because it creates the TcpClient and the binary reader and writer that share its
 * NetworkStream. Reads and writes move raw bytes with no framing. When debug logging is on, each
 * transfer is logged as lowercase hex.
 */
using log4net;
using System;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Reflection;
using System.Text;

namespace BririRio
{
	public class LocalConnection : BelvelixConnection
	{
		private  LocalBelvelixConnector localBelvelixConnector;
		private BinaryWriter output;
		private BinaryReader input;
		private TcpClient telnet;

		public LocalConnection(LocalBelvelixConnector localBelvelixConnector)
		{
			this.localBelvelixConnector = localBelvelixConnector;
		}

        public void Connect()
        {
            try
			{
                log.Info(string.Format("Connecting to {0}", localBelvelixConnector.IP));

                telnet = new TcpClient();
                // The port is fixed at 23; the connector supplies only the IP.
                telnet.Connect(new System.Net.IPEndPoint(localBelvelixConnector.IP, 23));
                NetworkStream ns = telnet.GetStream();
                output = new BinaryWriter(ns);
                input = new BinaryReader(ns);
            }
			catch (Exception x)
			{
                log.Error("Connection failed", x);
				// Rethrows after logging, so LocalBelvelixConnector.Connect fails rather than
				// returning an unconnected link.
				throw x;
			}

		}
		public override void Close()
		{
            // Requires Connect to have run; otherwise telnet is null.
            telnet.Close();
		}

        public override void Dispose()
        {
        }

        public override bool IsConnected()
        {
            return true;
        }

        public override bool Open()
        {
            return telnet.Connected;
        }

        public override void Purge()
        {
            // Discards bytes until Available reports 0, including any that arrive while the loop
            // runs.
            while (Queue() > 0)
            {
                Read();
            }
        }

        public override uint Queue()
        {
            return (uint)(telnet.Available);
        }

        public override byte[] Read()
        {
            // Takes only what Available reports, so it returns an empty array, without waiting,
            // when nothing has arrived.
            byte[] s = input.ReadBytes(telnet.Available);

            if (log.IsDebugEnabled)
                log.Debug("RCV: " + ByteArrayToString(s));

            return s;
         
        }


        /// <summary>
        /// Example: the bytes 0x0A and 0xFF give "0aff".
        /// </summary>
        public static string ByteArrayToString(byte[] ba)
        {
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
                hex.AppendFormat("{0:x2}", b);
            return hex.ToString();
        }
        public override byte[] Read(uint count)
        {
            byte[] s = new byte[count];
            for (int i = 0; i < count; i++)
                s[i] = input.ReadBytes(1)[0];

            if (log.IsDebugEnabled)
                log.Debug("RCV: " + ByteArrayToString(s));

            return s;
   
        }

        public override void SetHW(bool a, bool b)
        {
            
        }

        public override void Write(byte[] data)
        {
            // Flush pushes the bytes onto the stream at once instead of leaving them in the
            // writer.
            output.Write(data);
            output.Flush();

            if (log.IsDebugEnabled)
                log.Debug("SEND: " + ByteArrayToString(data));
        }

        public override void CheckConnection()
        {
           
        }

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


    }
}
