// Stand-in for the Zeroconf library (DNS service discovery), written from its caller (part 001's BririRio).
// It asks for a service type with one DNS query (PTR) sent by UDP to ServerEndPoint, 127.0.0.1:5353 by
// default (never a multicast group), and reads the PTR, SRV, TXT and A records of the answers that
// come in during the scan time.

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Zeroconf
{
	/// <summary>
	/// A host that offers services.
	/// </summary>
	public interface IZeroconfHost
	{
		string DisplayName { get; }

		string IPAddress { get; }

		/// <summary>
		/// The host's services by their full type name, e.g. "_arduino._tcp.local.".
		/// </summary>
		IReadOnlyDictionary<string, IService> Services { get; }
	}

	/// <summary>
	/// One service of a host.
	/// </summary>
	public interface IService
	{
		string Name { get; }

		int Port { get; }

		/// <summary>
		/// The service's TXT records, one dictionary each ("key=value"; a bare "key" has an empty value).
		/// </summary>
		IReadOnlyList<IReadOnlyDictionary<string, string>> Properties { get; }
	}

	public static class ZeroconfResolver
	{
		/// <summary>
		/// Where the query goes.
		/// </summary>
		public static IPEndPoint ServerEndPoint { get; set; } = new IPEndPoint(IPAddress.Loopback, 5353);

		/// <summary>
		/// How long answers are collected when the caller gives no scan time.
		/// </summary>
		private static readonly TimeSpan DefaultScanTime = TimeSpan.FromSeconds(2);

		public static async Task<IReadOnlyList<IZeroconfHost>> ResolveAsync(string protocol, TimeSpan scanTime = default(TimeSpan))
		{
			if (scanTime == default(TimeSpan))
			{
				scanTime = DefaultScanTime;
			}
			string service = protocol.EndsWith(".") ? protocol : protocol + ".local.";
			var records = new List<Record>();
			using (var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
			{
				byte[] query = DnsMessage.Query(service);
				await udp.SendAsync(query, query.Length, ServerEndPoint).ConfigureAwait(false);
				DateTime end = DateTime.UtcNow + scanTime;
				while (true)
				{
					TimeSpan left = end - DateTime.UtcNow;
					if (left <= TimeSpan.Zero)
					{
						break;
					}
					Task<UdpReceiveResult> receive = udp.ReceiveAsync();
					if (await Task.WhenAny(receive, Task.Delay(left)).ConfigureAwait(false) != receive)
					{
						break;
					}
					try
					{
						records.AddRange(DnsMessage.Parse(receive.Result.Buffer));
					}
					catch (Exception)
					{
						// A malformed answer is skipped.
					}
				}
			}
			return Hosts(service, records);
		}

		private static IReadOnlyList<IZeroconfHost> Hosts(string service, List<Record> records)
		{
			var hosts = new Dictionary<string, ZeroconfHost>();
			foreach (Record ptr in records.Where(r => r.Type == DnsMessage.Ptr && Same(r.Name, service)))
			{
				string instance = ptr.Target;
				Record srv = records.FirstOrDefault(r => r.Type == DnsMessage.Srv && Same(r.Name, instance));
				if (srv == null)
				{
					continue;
				}
				Record a = records.FirstOrDefault(r => r.Type == DnsMessage.A && Same(r.Name, srv.Target));
				if (a == null)
				{
					continue;
				}
				string ip = a.Address.ToString();
				if (!hosts.TryGetValue(ip, out ZeroconfHost host))
				{
					host = new ZeroconfHost { DisplayName = instance.Split('.')[0], IPAddress = ip };
					hosts[ip] = host;
				}
				var properties = records
					.Where(r => r.Type == DnsMessage.Txt && Same(r.Name, instance))
					.Select(r => (IReadOnlyDictionary<string, string>)r.Text)
					.ToList();
				host.ServiceMap[service] = new Service { Name = instance, Port = srv.Port, Properties = properties };
			}
			return hosts.Values.ToList();
		}

		private static bool Same(string a, string b)
		{
			return string.Equals(a.TrimEnd('.'), b.TrimEnd('.'), StringComparison.OrdinalIgnoreCase);
		}

		private class ZeroconfHost : IZeroconfHost
		{
			public string DisplayName { get; set; }

			public string IPAddress { get; set; }

			public Dictionary<string, IService> ServiceMap { get; } = new Dictionary<string, IService>();

			public IReadOnlyDictionary<string, IService> Services => ServiceMap;

			public override string ToString()
			{
				return DisplayName + " " + IPAddress;
			}
		}

		private class Service : IService
		{
			public string Name { get; set; }

			public int Port { get; set; }

			public IReadOnlyList<IReadOnlyDictionary<string, string>> Properties { get; set; }
		}
	}

	internal class Record
	{
		public string Name;
		public int Type;
		public string Target;
		public int Port;
		public IPAddress Address;
		public Dictionary<string, string> Text;
	}

	/// <summary>
	/// The DNS message format (RFC 1035) for the records service discovery uses.
	/// </summary>
	internal static class DnsMessage
	{
		public const int A = 1;
		public const int Ptr = 12;
		public const int Txt = 16;
		public const int Srv = 33;

		public static byte[] Query(string name)
		{
			var bytes = new List<byte> { 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0 };
			foreach (string label in name.TrimEnd('.').Split('.'))
			{
				byte[] text = Encoding.UTF8.GetBytes(label);
				bytes.Add((byte)text.Length);
				bytes.AddRange(text);
			}
			bytes.Add(0);
			// PTR, class IN with the unicast-response bit.
			bytes.AddRange(new byte[] { 0, Ptr, 0x80, 1 });
			return bytes.ToArray();
		}

		public static List<Record> Parse(byte[] m)
		{
			int questions = U16(m, 4);
			int count = U16(m, 6) + U16(m, 8) + U16(m, 10);
			int p = 12;
			for (int i = 0; i < questions; i++)
			{
				ReadName(m, ref p);
				p += 4;
			}
			var records = new List<Record>();
			for (int i = 0; i < count; i++)
			{
				var r = new Record { Name = ReadName(m, ref p), Type = U16(m, p) };
				int length = U16(m, p + 8);
				int data = p + 10;
				p = data + length;
				int q = data;
				switch (r.Type)
				{
					case A:
						r.Address = new IPAddress(m.Skip(data).Take(4).ToArray());
						break;
					case Ptr:
						r.Target = ReadName(m, ref q);
						break;
					case Srv:
						r.Port = U16(m, data + 4);
						q = data + 6;
						r.Target = ReadName(m, ref q);
						break;
					case Txt:
						r.Text = new Dictionary<string, string>();
						while (q < p)
						{
							string entry = Encoding.UTF8.GetString(m, q + 1, m[q]);
							q += 1 + m[q];
							int eq = entry.IndexOf('=');
							r.Text[eq < 0 ? entry : entry.Substring(0, eq)] = eq < 0 ? "" : entry.Substring(eq + 1);
						}
						break;
				}
				records.Add(r);
			}
			return records;
		}

		private static int U16(byte[] m, int p)
		{
			return (m[p] << 8) | m[p + 1];
		}

		private static string ReadName(byte[] m, ref int p)
		{
			var labels = new List<string>();
			int at = p;
			bool jumped = false;
			while (m[at] != 0)
			{
				if ((m[at] & 0xC0) == 0xC0)
				{
					if (!jumped)
					{
						p = at + 2;
					}
					jumped = true;
					at = ((m[at] & 0x3F) << 8) | m[at + 1];
					continue;
				}
				labels.Add(Encoding.UTF8.GetString(m, at + 1, m[at]));
				at += 1 + m[at];
			}
			if (!jumped)
			{
				p = at + 1;
			}
			return string.Join(".", labels) + ".";
		}
	}
}
