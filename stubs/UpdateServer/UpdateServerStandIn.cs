// Stand-in for the program's update server (a server of the product's maker, not here). It listens
// on a free port of 127.0.0.1 and serves the update descriptor that 010's updater reads
// (/update.xml: the offered version and the installer's address) and the installer (/setup.exe).

using System;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;

namespace UpdateServer
{
    public class UpdateServerStandIn : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Thread thread;

        /// <summary>
        /// Offers <paramref name="offeredVersion"/> with <paramref name="installer"/> as its
        /// installer.
        /// </summary>
        public UpdateServerStandIn(string offeredVersion, byte[] installer)
        {
            OfferedVersion = offeredVersion;
            Installer = installer;
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseAddress = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(BaseAddress);
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        public string BaseAddress { get; }

        public string DescriptorAddress => BaseAddress + "update.xml";

        public byte[] Installer { get; }

        public string OfferedVersion { get; }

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

                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            byte[] body;
            switch (context.Request.Url.AbsolutePath)
            {
                case "/update.xml":
                    body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\"?><item><version>"
                        + SecurityElement.Escape(OfferedVersion) + "</version><url>setup.exe</url></item>");
                    context.Response.ContentType = "text/xml";
                    break;
                case "/setup.exe":
                    body = Installer;
                    context.Response.ContentType = "application/octet-stream";
                    break;
                default:
                    context.Response.StatusCode = 404;
                    body = new byte[0];
                    break;
            }

            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
