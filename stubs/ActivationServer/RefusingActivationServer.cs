// Stand-in for the licence activation server (POST /Api/Activate), which cannot be had. It listens on
// 127.0.0.1 and refuses every activation: the reply carries no licence, only the refusal message.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ActivationServer
{
    public sealed class RefusingActivationServer : IDisposable
    {
        public const string RefusalMessage = "The license is invalid";

        private readonly HttpListener listener = new HttpListener();
        private int requestCount;

        /// <summary>Starts listening on a free port of 127.0.0.1.</summary>
        public RefusingActivationServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            Url = "http://127.0.0.1:" + Port;
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Port { get; }

        /// <summary>The server address, without a trailing slash.</summary>
        public string Url { get; }

        /// <summary>How many activation requests came in.</summary>
        public int RequestCount => requestCount;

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

                using (var response = context.Response)
                {
                    if (context.Request.HttpMethod != "POST" || context.Request.Url.AbsolutePath != "/Api/Activate")
                    {
                        response.StatusCode = 404;
                        continue;
                    }

                    Interlocked.Increment(ref requestCount);
                    new StreamReader(context.Request.InputStream).ReadToEnd();
                    byte[] body = Encoding.UTF8.GetBytes("{\"License\":null,\"Message\":\"" + RefusalMessage + "\",\"DeviceType\":null,\"Id\":0}");
                    response.ContentType = "application/json";
                    response.OutputStream.Write(body, 0, body.Length);
                }
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
