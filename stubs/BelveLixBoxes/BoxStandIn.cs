// Stand-in for a BelveLix box (a Wi-Fi bridge of an audiometer's serial line, a device that is not here).
// On 127.0.0.1 it announces its serial number by UDP, answers service-discovery queries as "esp-link",
// and carries bytes over TCP: what a client writes arrives on the box's serial side (Received), and
// what the serial side sends (SendToClient) goes to the client.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace BelveLixBoxes
{
	public class BoxStandIn : IDisposable
	{
		private readonly TcpListener listener;
		private readonly List<byte> received = new List<byte>();
		private UdpClient discovery;
		private NetworkStream client;

		/// <summary>
		/// Starts the box's TCP bridge on 127.0.0.1:tcpPort.
		/// </summary>
		public BoxStandIn(string serialNumber, int tcpPort = 23)
		{
			SerialNumber = serialNumber;
			listener = new TcpListener(IPAddress.Loopback, tcpPort);
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public string SerialNumber { get; }

		/// <summary>
		/// The bytes that reached the serial side so far.
		/// </summary>
		public byte[] Received
		{
			get
			{
				lock (received)
				{
					return received.ToArray();
				}
			}
		}

		/// <summary>
		/// Sends the serial number by UDP to 127.0.0.1:port, as a box announces itself.
		/// </summary>
		public void Announce(int port = 1112)
		{
			using (var udp = new UdpClient())
			{
				byte[] data = Encoding.ASCII.GetBytes(SerialNumber);
				udp.Send(data, data.Length, new IPEndPoint(IPAddress.Loopback, port));
			}
		}

		/// <summary>
		/// Answers DNS queries for "_arduino._tcp.local." on 127.0.0.1:port with this box as "esp-link"
		/// (PTR, SRV on port 23, TXT whose second key is the serial number, A 127.0.0.1).
		/// </summary>
		public void AnswerServiceQueries(int port)
		{
			discovery = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
			new Thread(() =>
			{
				try
				{
					while (true)
					{
						IPEndPoint from = null;
						byte[] query = discovery.Receive(ref from);
						byte[] answer = Answer(query);
						if (answer != null)
						{
							discovery.Send(answer, answer.Length, from);
						}
					}
				}
				catch (Exception)
				{
					// Closed.
				}
			}) { IsBackground = true }.Start();
		}

		/// <summary>
		/// Sends bytes from the serial side to the connected client.
		/// </summary>
		public void SendToClient(byte[] data)
		{
			client.Write(data, 0, data.Length);
		}

		public void Dispose()
		{
			listener.Stop();
			discovery?.Close();
			client?.Close();
		}

		private void Serve()
		{
			try
			{
				while (true)
				{
					TcpClient tcp = listener.AcceptTcpClient();
					client = tcp.GetStream();
					var buffer = new byte[1024];
					int n;
					while ((n = client.Read(buffer, 0, buffer.Length)) > 0)
					{
						lock (received)
						{
							received.AddRange(buffer.Take(n));
						}
					}
				}
			}
			catch (Exception)
			{
				// Stopped.
			}
		}

		private byte[] Answer(byte[] query)
		{
			const string service = "_arduino._tcp.local";
			int p = 12;
			var labels = new List<string>();
			while (query[p] != 0)
			{
				labels.Add(Encoding.UTF8.GetString(query, p + 1, query[p]));
				p += 1 + query[p];
			}
			if (!string.Equals(string.Join(".", labels), service, StringComparison.OrdinalIgnoreCase))
			{
				return null;
			}
			const string instance = "esp-link." + service;
			const string host = "esp-link.local";
			var m = new List<byte> { query[0], query[1], 0x84, 0, 0, 0, 0, 4, 0, 0, 0, 0 };
			AddRecord(m, service, 12, Name(instance));
			var srv = new List<byte> { 0, 0, 0, 0, 0, 23 };
			srv.AddRange(Name(host));
			AddRecord(m, instance, 33, srv);
			var txt = new List<byte>();
			foreach (string entry in new[] { "board=esp-link", SerialNumber })
			{
				byte[] text = Encoding.UTF8.GetBytes(entry);
				txt.Add((byte)text.Length);
				txt.AddRange(text);
			}
			AddRecord(m, instance, 16, txt);
			AddRecord(m, host, 1, IPAddress.Loopback.GetAddressBytes());
			return m.ToArray();
		}

		private static void AddRecord(List<byte> m, string name, int type, IEnumerable<byte> data)
		{
			byte[] bytes = data.ToArray();
			m.AddRange(Name(name));
			m.AddRange(new byte[] { 0, (byte)type, 0, 1, 0, 0, 0, 120, (byte)(bytes.Length >> 8), (byte)bytes.Length });
			m.AddRange(bytes);
		}

		private static List<byte> Name(string name)
		{
			var bytes = new List<byte>();
			foreach (string label in name.Split('.'))
			{
				byte[] text = Encoding.UTF8.GetBytes(label);
				bytes.Add((byte)text.Length);
				bytes.AddRange(text);
			}
			bytes.Add(0);
			return bytes;
		}
	}
}
