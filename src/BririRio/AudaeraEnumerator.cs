/*
 * Downloads a JSON list of boxes from the enumeration endpoint and turns each entry into
 * connectors that other code reads through Connectors. FetchFromAudaera deserializes the reply
 * into BoxEnumerationResponse, whose BoxStatus entries carry a BoxStatusInformation and a list of
 * BoxConnectionInformation. For each status it adds a RemoteBelvelixConnector built from the
 * shared connectUrl and that status's topic. It also adds a LocalBelvelixConnector when
 * BoxIsAvailableOnLAN accepts the box's "ip" property. The list is never cleared, so each call
 * appends to what earlier calls added.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using Newtonsoft.Json;
using log4net;
using System.Reflection;

namespace BririRio
{
	public class BoxStatusInformation
	{
		/// <summary>
		/// Serial number of the box; copied into BelveLix.SerialNumber, which decides box equality.
		/// </summary>
		public string belvelixId { get; set; }
		/// <summary>
		/// Becomes the remote connector's Token, which is appended to connectUrl to form the
		/// WebSocket address.
		/// </summary>
		public string topic { get; set; }
		/// <summary>
		/// Read by the key "ip" for LAN access; a missing key or null map throws, and the callers'
		/// catch blocks absorb it.
		/// </summary>
		public Dictionary<string,string> connectionProperties { get; set; }
		public string lastSeenAt { get; set; }
	}

	public class BoxConnectionInformation
	{
		public string type { get; set; }
		public string remoteAddress { get; set; }
	}

	public class BoxStatus
	{
		public BoxStatusInformation info { get; set; }
		public ICollection<BoxConnectionInformation> connections { get; set; }
	}

	public class BoxEnumerationResponse
	{
		/// <summary>
		/// Prefix shared by every box in the reply; each RemoteBelvelixConnector gets it as
		/// BaseUrl.
		/// </summary>
		public string connectUrl { get; set; }
		public ICollection<BoxStatus> statuses { get; set; }
	}

	public class AudaeraEnumerator
	{
		/// <summary>
		/// The cloud's box enumeration address (a local server by default).
		/// </summary>
		public static string EnumerateUrl { get; set; } = "http://127.0.0.1:8081/api/v1/client/enumerate";

		public List<BelvelixConnector> Connectors
		{
			get
			{
				return _connectors;
			}
		}

		public void FetchFromAudaera()
		{
            WebRequest request = WebRequest.Create(EnumerateUrl);
            request.Credentials = new NetworkCredential("USERNAME", "PASSWORD");
            // Any exception here, such as bad JSON, a null statuses list or a status without info,
            // is logged below, and connectors added before it stay in the list.
            try
            {
                using (WebResponse response = request.GetResponse())
                {
                    using (Stream stream = response.GetResponseStream())
                    {
                        string s = new System.IO.StreamReader(stream).ReadToEnd();

                        BoxEnumerationResponse resp = JsonConvert.DeserializeObject<BoxEnumerationResponse>(s);
                        // DeserializeObject yields null for an empty or "null" body, in which case
                        // nothing is added.
                        if (resp != null)
                        {
                            foreach (var status in resp.statuses)
                            {
                                // One BelveLix per status, shared by its remote and local
                                // connectors.
                                BelveLix box = new BelveLix { SerialNumber = status.info.belvelixId };

                                RemoteBelvelixConnector rac = new RemoteBelvelixConnector { Box = box, BaseUrl = resp.connectUrl, Token = status.info.topic };
                                _connectors.Add(rac);

                                if (BoxIsAvailableOnLAN(status.info))
                                {
                                    LocalBelvelixConnector lar = new LocalBelvelixConnector { Box = box, IP = IPAddress.Parse(status.info.connectionProperties["ip"]) };
                                    _connectors.Add(lar);
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("Error fetching box list from audaera.", ex);
            }

        }

        /// <summary>
        /// Checks that the box's "ip" property is set, then issues an HTTP GET for /id on that
        /// address and reads the response line by line. Any failure, including a missing key or an
        /// unreachable host, is swallowed and yields false.
        /// </summary>
        private bool BoxIsAvailableOnLAN(BoxStatusInformation bsi)
       {
            try
            {
                string ipAddress = bsi.connectionProperties["ip"];
                if (ipAddress == null)
                    return false;

                var br = new System.IO.StreamReader( WebRequest.Create("http://" + ipAddress + "/id").GetResponse().GetResponseStream());

                string s = "";
                int i = 0;
                while(s != null)
                {
                    i++;
                    s = br.ReadLine();
                    if (s != null)
                        Console.WriteLine("{0}:{1}", i, s);
                        
                }
                Console.ReadLine();
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Filled only by FetchFromAudaera and handed out as-is through Connectors, so callers see
        /// and can change this same list.
        /// </summary>
        private List<BelvelixConnector> _connectors = new List<BelvelixConnector>();

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		
	}

}
