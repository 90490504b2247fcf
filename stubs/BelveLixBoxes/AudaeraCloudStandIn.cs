// Stand-in for the Audaera cloud's box list (a server of the product's maker, not here). It answers
// GET /api/v1/client/enumerate on 127.0.0.1 with the boxes it was given and the relay address.

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace BelveLixBoxes
{
	public class AudaeraCloudStandIn : IDisposable
	{
		private readonly HttpListener listener = new HttpListener();
		private readonly List<(string Serial, string Topic, string Ip)> boxes = new List<(string, string, string)>();

		public AudaeraCloudStandIn(string connectUrl)
		{
			ConnectUrl = connectUrl;
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			EnumerateUrl = "http://127.0.0.1:" + port + "/api/v1/client/enumerate";
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		/// <summary>
		/// The relay address the list names.
		/// </summary>
		public string ConnectUrl { get; }

		public string EnumerateUrl { get; }

		/// <summary>
		/// Adds a box that is online through the relay topic; ip is its LAN address, or null.
		/// </summary>
		public void AddBox(string serialNumber, string topic, string ip = null)
		{
			lock (boxes)
			{
				boxes.Add((serialNumber, topic, ip));
			}
		}

		public void Dispose()
		{
			listener.Close();
		}

		private void Serve()
		{
			try
			{
				while (true)
				{
					HttpListenerContext context = listener.GetContext();
					byte[] body;
					if (context.Request.HttpMethod == "GET" && context.Request.Url.AbsolutePath == "/api/v1/client/enumerate")
					{
						object list;
						lock (boxes)
						{
							list = new
							{
								connectUrl = ConnectUrl,
								statuses = boxes.Select(b => new
								{
									info = new
									{
										belvelixId = b.Serial,
										topic = b.Topic,
										connectionProperties = b.Ip == null ? new Dictionary<string, string>() : new Dictionary<string, string> { ["ip"] = b.Ip },
										lastSeenAt = DateTime.UtcNow.ToString("o")
									},
									connections = new[] { new { type = "relay", remoteAddress = ConnectUrl } }
								}).ToList()
							};
						}
						body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(list));
						context.Response.ContentType = "application/json";
					}
					else
					{
						context.Response.StatusCode = 404;
						body = new byte[0];
					}
					context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.Close();
				}
			}
			catch (Exception)
			{
				// Stopped.
			}
		}
	}
}
