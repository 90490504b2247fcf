// Stand-in for the Audaera remoting server (a Java server of the product's maker, not here). It
// answers the calls of 007's company, device, preferences and data services on 127.0.0.1, over the
// HTTP remoting of the FluorineFx stub, and keeps what it is given in memory.

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using FluorineFx.AMF3;

namespace AudaeraServer
{
    /// <summary>
    /// Companies, devices, module settings and downloads held in memory. Objects arrive as the
    /// program's own domain types (the AMF3 reader finds them in the loaded assemblies), so the server
    /// runs in the process of its caller. An operation it does not hold answers a fault.
    /// </summary>
    public class AudaeraStandIn : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Thread thread;
        private readonly object store = new object();
        private readonly List<object> companies = new List<object>();
        private readonly Dictionary<string, byte[]> settings = new Dictionary<string, byte[]>();
        private readonly List<object> unassignedDownloads = new List<object>();
        private readonly List<object> assignedDownloads = new List<object>();

        public AudaeraStandIn(params object[] devices)
        {
            Devices = devices.ToList();
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = "127.0.0.1:" + port;
            listener.Prefixes.Add("http://" + Address + "/");
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        /// <summary>
        /// host:port of the server.
        /// </summary>
        public string Address { get; }

        /// <summary>
        /// The devices the server reports.
        /// </summary>
        public List<object> Devices { get; }

        public void Dispose()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            bool isSuccess = true;
            object result;
            try
            {
                MemoryStream request = new MemoryStream();
                context.Request.InputStream.CopyTo(request);
                request.Position = 0;
                DataInput input = new DataInput(request);
                input.ReadObject();
                string destination = (string)input.ReadObject();
                input.ReadObject();
                string operation = (string)input.ReadObject();
                object[] arguments = (object[])input.ReadObject();
                lock (store)
                {
                    result = Invoke(destination, operation, arguments);
                }
            }
            catch (Exception e)
            {
                isSuccess = false;
                result = e.Message;
            }

            MemoryStream answer = new MemoryStream();
            DataOutput output = new DataOutput(answer);
            output.WriteObject(isSuccess);
            output.WriteObject(result);
            context.Response.ContentType = "application/x-amf";
            context.Response.ContentLength64 = answer.Length;
            context.Response.OutputStream.Write(answer.ToArray(), 0, (int)answer.Length);
            context.Response.Close();
        }

        private object Invoke(string destination, string operation, object[] arguments)
        {
            switch (destination + "." + operation)
            {
                case "companyService.saveCompany":
                    companies.RemoveAll(c => Equals(Id(c), Id(arguments[0])));
                    companies.Add(arguments[0]);
                    return null;
                case "companyService.deleteCompany":
                    companies.RemoveAll(c => Id(c) == (string)arguments[0]);
                    return null;
                case "companyService.getCompanyAndDetails":
                    return companies.FirstOrDefault(c => Id(c) == (string)arguments[0] || Name(c) == (string)arguments[0]);
                case "companyService.queryForCompanies":
                    return companies.Where(c => Like(Name(c), (string)arguments[0])).ToArray();
                case "deviceService.getDevices":
                    return Devices.ToArray();
                case "preferencesService.getSettings":
                    return settings.TryGetValue((string)arguments[0], out byte[] data) ? data : null;
                case "preferencesService.saveSettings":
                    settings[(string)arguments[0]] = arguments[1] == null ? null : ((ByteArray)arguments[1]).ToArray();
                    return null;
                case "dataService.storeDownload":
                    unassignedDownloads.Add(arguments[0]);
                    return null;
                case "dataService.getUnassignedDownloads":
                    return unassignedDownloads.ToArray();
                case "dataService.storeDownloadForPatient":
                    assignedDownloads.Add(arguments[0]);
                    return arguments[0].GetType().GetProperty("Test").GetValue(arguments[0]);
                default:
                    throw new NotSupportedException(destination + "." + operation + " is not held by the Audaera stand-in");
            }
        }

        private static string Id(object item)
        {
            return item?.GetType().GetProperty("Id")?.GetValue(item)?.ToString();
        }

        private static string Name(object item)
        {
            return (string)item.GetType().GetProperty("Name").GetValue(item);
        }

        /// <summary>
        /// A SQL LIKE match without case: % stands for any text; no pattern matches everything.
        /// </summary>
        private static bool Like(string value, string pattern)
        {
            if (pattern == null)
            {
                return true;
            }
            string regex = "^" + string.Join(".*", pattern.Split('%').Select(Regex.Escape)) + "$";
            return value != null && Regex.IsMatch(value, regex, RegexOptions.IgnoreCase);
        }
    }
}
