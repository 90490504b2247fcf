/*
 * Tracks boxes that can be reached over the network, keyed by serial number and gathered from
 * three sources: UDP datagrams on port 1112 whose whole payload is the serial, an mDNS lookup for
 * the "_arduino._tcp" service, and an AudaeraEnumerator. Creating the singleton starts a
 * background listener thread that fills the UDP dictionary on its own, while the other sources are
 * filled only when Refresh is called. ListOfBoxes then merges every connector into one
 * BelveLixReference per serial. Dispose stops the listener by clearing the shared running flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Net.Sockets;
using System.Net;
using System.Threading.Tasks;
using Bralera.Hardware;
using Bralera.Hardware.Audiometer;
using System.Threading;
using Newtonsoft.Json;
using log4net;
using log4net.Repository.Hierarchy;
using Zeroconf;
using System.Windows;

namespace BririRio
{
    public class BririRio : IDisposable
    {
        #region static Singleton
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Created lazily on the first Instance read; InstanceDispose clears it, so the next read
        /// builds a new instance and starts a new listener.
        /// </summary>
        private static BririRio _instance = null;

        public static BririRio Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new BririRio();
                }
                return _instance;
            }
        }

        public static void InstanceDispose()
        {
            if (_instance != null)
            {
                _instance.Dispose();
                _instance = null;
            }
        }
        #endregion

        /// <summary>
        /// Set true by the listener thread and false by Dispose; the loop only rechecks it after a
        /// datagram or a receive timeout, so stopping can take up to 5 seconds.
        /// </summary>
        private bool running;
        /// <summary>
        /// Each connector dictionary is keyed by serial number, so a newer sighting of the same
        /// serial replaces the older entry.
        /// </summary>
        private Dictionary<string, BelvelixConnector> audaeraConnections = new Dictionary<string, BelvelixConnector>();
        private Dictionary<string, LocalBelvelixConnector> udpConnections = new Dictionary<string, LocalBelvelixConnector>();
        private Dictionary<string, LocalBelvelixConnector> zeroconfConnections = new Dictionary<string, LocalBelvelixConnector>();
        private const int listenPort = 1112;

        /// <summary>
        /// Kept across calls so each serial maps to the same BelveLixReference object every time
        /// the boxes are listed.
        /// </summary>
        private Dictionary<string, BelveLixReference> refs = new Dictionary<string, BelveLixReference>();

        private BririRio()
        {
            log.Info("BririRio Startup");
            //Start listening for new belvelix connections
            StartListener();
        }

        public ICollection<BelveLixReference> ListOfBoxes()
        {
            // For each connector, looks up the reference for its serial or creates and stores one,
            // then adds the connector to that reference; a serial seen by several sources collects
            // several connectors.
            foreach (var it in ListAvailableConnectors())
            {
                BelveLix box = it.Box;
                BelveLixReference cur = null;
                if (refs.ContainsKey(box.SerialNumber))
                {
                    cur = refs[box.SerialNumber];
                }
                else
                {
                    cur = new BelveLixReference(box);
                    refs[box.SerialNumber] = cur;
                }
                cur.Connectors.Add(it);

            }
            // Returns the dictionary's live value collection, not a copy.
            return refs.Values;
        }

        /// <summary>
        /// Collects UDP, then zeroconf, then Audaera connectors in that order; the same serial may
        /// appear more than once.
        /// </summary>
        public List<BelvelixConnector> ListAvailableConnectors()
        {
            List<BelvelixConnector> r = new List<BelvelixConnector>();
            foreach(BelvelixConnector it in udpConnections.Values)
            {
                r.Add(it);
            }

            foreach (BelvelixConnector it in zeroconfConnections.Values)
            {
                r.Add(it);
            }

            foreach (BelvelixConnector it in audaeraConnections.Values)
            {
                r.Add(it);
            }
            return r;
        }

        public async Task<IReadOnlyList<IZeroconfHost>> EnumerateAllServicesFromAllHosts()
        {
            // A single mDNS query; the result is logged entry by entry only when Info logging is
            // on.
            IReadOnlyList<IZeroconfHost> results = await ZeroconfResolver.ResolveAsync("_arduino._tcp");

            if (log.IsInfoEnabled)
            {
                foreach (var it in results)
                {
                    log.Info(it);
                }
            }

            return results;
        }



        private void StartListener()
        {
            
            // Binds the port when the singleton is constructed, so construction throws if the port
            // is already in use.
            UdpClient listener = new UdpClient(listenPort);
            listener.Client.SendTimeout = 5000;
            // The 5-second receive timeout makes Receive throw a SocketException periodically,
            // which the inner catch ignores so the loop can recheck running.
            listener.Client.ReceiveTimeout = 5000;
            IPEndPoint groupEP = new IPEndPoint(IPAddress.Any, listenPort);

            Thread t = new Thread(() =>
            {
                try
                {
                    running = true;
                    log.Info("UDP Listener Started");
                    while (running)
                    {
                        try
                        {
                            // Receive overwrites groupEP with the sender's endpoint, and that
                            // address becomes the connector's IP.
                            byte[] bytes = listener.Receive(ref groupEP);
                            if ((bytes != null) && (bytes.Length > 0))
                            {
                                // The whole datagram is read as the serial, so the ASCII bytes
                                // "AB12" give serial "AB12".
                                string serialNumber = System.Text.Encoding.ASCII.GetString(bytes, 0, bytes.Length);
                                BelveLix box = new BelveLix
                                {
                                    SerialNumber = serialNumber
                                };
                                LocalBelvelixConnector conn = new LocalBelvelixConnector
                                {
                                    Box = box,
                                    IP = groupEP.Address
                                };

                                if (!(udpConnections.Keys.Contains(box.SerialNumber)))
                                {
                                    log.Info("UDP 1st time seen " + conn);
                                }
                                udpConnections[box.SerialNumber] = conn;
                            }
                        }
                        catch (SocketException)
                        {
                            //Ignore udp timeouts
                        }
                    }
                }
                catch (System.Exception e)
                {
                    // Any exception other than SocketException ends the loop; finally then closes
                    // the socket.
                    log.Error(e);
                    Console.WriteLine(e.ToString());
                }
                finally
                {
                    listener.Close();
                    log.Info("UDP Listener Stopped");
                }
            });
            t.Start();
        }

        /// <summary>
        /// Goes through ListOfBoxes, so it also updates refs; returns null when no box has the
        /// serial.
        /// </summary>
        public BelveLixReference GetConnectionBySerialNumber(string sn)
        {
            foreach (BelveLixReference it in ListOfBoxes())
            {
                if (it.Box.SerialNumber == sn)
                {
                    return it;
                }
            }
            return null;
        }

        public void Dispose()
        {
            // Does not close the socket itself; the listener thread closes it once its loop exits.
            running = false;
        }


        /// <summary>
        /// Awaits the mDNS lookup first, then fetches from Audaera synchronously; an Audaera
        /// failure is only logged and does not stop the zeroconf results from being processed.
        /// </summary>
        internal async Task Refresh()
        {
            IReadOnlyList<IZeroconfHost> services = await EnumerateAllServicesFromAllHosts();
            
            try
            {
                AudaeraEnumerator e = new AudaeraEnumerator();
                e.FetchFromAudaera();
                e.Connectors.ForEach(it =>
                {
                    audaeraConnections[it.Box.SerialNumber] = it;
                });
            }
            catch (Exception e)
            {
                log.Error(e);
            }

            foreach (IZeroconfHost service in services)
            {
                try
                {
                    
                    // Only hosts whose display name is "esp-link" are turned into connectors.
                    if (service.DisplayName == "esp-link")
                    {
                        service.Services.TryGetValue("_arduino._tcp.local.", out var z);
                        // The serial is the second key of the service's first property set; a
                        // missing service or too few keys throws, and the empty catch below skips
                        // that host.
                        string serialNumber = z.Properties[0].Keys.ToList()[1];
                        BelveLix box = new BelveLix
                        {
                            SerialNumber = serialNumber
                        };
                        LocalBelvelixConnector conn = new LocalBelvelixConnector
                        {
                            Box = box,
                            IP = IPAddress.Parse(service.IPAddress)
                        };
                        if (!udpConnections.Keys.Contains(box.SerialNumber))
                        {
                            log.Info("ZeroConf 1st time seen " + conn);
                        }

                        // Zeroconf sightings go into the same dictionary as UDP sightings, so
                        // whichever comes later sets the IP for that serial.
                        udpConnections[box.SerialNumber] = conn;
                    }

                }
                catch (Exception)
                {

                }
            }

        }
    }
}
