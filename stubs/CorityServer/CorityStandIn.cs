// Stand-in for the Cority health-records server (a hosted service of its maker, not here). It serves
// the four endpoints that the Cority module calls on 127.0.0.1: the access token for an API token
// (GET /api/token/get?t=), employee and user search (GET /api/employee, /api/user with
// ?Filters=name:value,...&Fields=a,b) and the upload of an audiometric test (POST /api/audiometrictest).
// It answers from its own store: the API tokens it accepts, the access tokens it issues, the employees
// and users it holds and the tests it receives. Errors carry the JSON body {"Code","Message"}.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CorityServer
{
    public sealed class CorityStandIn : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly object store = new object();
        private readonly HashSet<string> apiTokens = new HashSet<string>();
        private readonly Dictionary<string, DateTime> accessTokens = new Dictionary<string, DateTime>();
        private readonly List<JObject> employees = new List<JObject>();
        private readonly List<JObject> users = new List<JObject>();
        private readonly List<JObject> tests = new List<JObject>();
        private readonly List<string> requests = new List<string>();
        private readonly Queue<HttpStatusCode> failures = new Queue<HttpStatusCode>();

        /// <summary>Starts listening on 127.0.0.1, on the given port or a free one (0).</summary>
        public CorityStandIn(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }

            Port = port;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Port { get; }

        /// <summary>The API address the module is given: http://127.0.0.1:port/api, no trailing slash.</summary>
        public string ApiUrl => "http://127.0.0.1:" + Port + "/api";

        /// <summary>How long an issued access token is good for.</summary>
        public TimeSpan AccessTokenLifetime { get; set; } = TimeSpan.FromHours(1);

        /// <summary>Each request as "METHOD path?query", in the order they came.</summary>
        public List<string> Requests
        {
            get { lock (store) { return requests.ToList(); } }
        }

        /// <summary>The audiometric tests received, each with the id it was given.</summary>
        public List<JObject> ReceivedTests
        {
            get { lock (store) { return tests.ToList(); } }
        }

        public void AddApiToken(string apiToken)
        {
            lock (store) { apiTokens.Add(apiToken); }
        }

        /// <summary>Holds an employee record (its JSON fields are the object's properties).</summary>
        public void AddEmployee(object record)
        {
            lock (store) { employees.Add(ToJObject(record)); }
        }

        /// <summary>Holds a user record (an examiner).</summary>
        public void AddUser(object record)
        {
            lock (store) { users.Add(ToJObject(record)); }
        }

        /// <summary>The next requests, one per status given, are answered with that error status.</summary>
        public void FailNext(params HttpStatusCode[] statusCodes)
        {
            lock (store)
            {
                foreach (var statusCode in statusCodes)
                {
                    failures.Enqueue(statusCode);
                }
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        private static JObject ToJObject(object record)
        {
            return JObject.FromObject(record ?? throw new ArgumentNullException(nameof(record)));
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
            var request = context.Request;
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            int status;
            string reply;
            lock (store)
            {
                requests.Add(request.HttpMethod + " " + request.Url.PathAndQuery);
                if (failures.Count > 0)
                {
                    status = (int)failures.Dequeue();
                    reply = Error(status, "Service failure");
                }
                else
                {
                    status = Handle(request, body, out reply);
                }
            }

            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private int Handle(HttpListenerRequest request, string body, out string reply)
        {
            string path = request.Url.AbsolutePath.TrimEnd('/');
            string method = request.HttpMethod;

            if (method == "GET" && path == "/api/token/get")
            {
                string apiToken = request.QueryString["t"];
                if (string.IsNullOrEmpty(apiToken) || !apiTokens.Contains(apiToken))
                {
                    reply = Error(400, "Invalid Refresh Token");
                    return 400;
                }

                string accessToken = Guid.NewGuid().ToString("N");
                DateTime expiry = DateTime.UtcNow.Add(AccessTokenLifetime);
                accessTokens[accessToken] = expiry;
                reply = new JObject
                {
                    ["AccessToken"] = accessToken,
                    ["RefreshToken"] = null,
                    ["AccessTokenExpiryDateTime"] = expiry.ToString("yyyy-MM-ddTHH:mm:ssZ")
                }.ToString(Formatting.None);
                return 200;
            }

            if (path != "/api/employee" && path != "/api/user" && path != "/api/audiometrictest")
            {
                reply = Error(404, "Resource not found");
                return 404;
            }

            string authorization = request.Headers["Authorization"] ?? string.Empty;
            string bearer = authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? authorization.Substring(7) : null;
            if (bearer == null || !accessTokens.TryGetValue(bearer, out DateTime validTo) || validTo < DateTime.UtcNow)
            {
                reply = Error(401, "Invalid access token");
                return 401;
            }

            if (method == "GET" && path != "/api/audiometrictest")
            {
                var records = path == "/api/employee" ? employees : users;
                reply = new JObject { ["records"] = Search(records, request) }.ToString(Formatting.None);
                return 200;
            }

            if (method == "POST" && path == "/api/audiometrictest")
            {
                JObject test;
                try
                {
                    test = JObject.Parse(body);
                }
                catch (Exception)
                {
                    test = null;
                }

                if (test == null)
                {
                    reply = Error(400, "The request body is not an audiometric test");
                    return 400;
                }

                string employeeId = test["employee"]?["id"]?.ToString();
                if (!employees.Any(employee => employee["id"]?.ToString() == employeeId))
                {
                    reply = Error(400, "Employee " + employeeId + " does not exist");
                    return 400;
                }

                test["id"] = tests.Count + 1;
                tests.Add(test);
                reply = new JObject { ["record"] = new JObject { ["id"] = tests.Count } }.ToString(Formatting.None);
                return 200;
            }

            reply = Error(405, "Method not allowed");
            return 405;
        }

        /// <summary>
        /// Records whose fields equal every filter (text compared without case), each reduced to the
        /// asked fields when there are any.
        /// </summary>
        private static JArray Search(List<JObject> records, HttpListenerRequest request)
        {
            var filters = (request.QueryString["Filters"] ?? string.Empty)
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(filter => filter.Split(new[] { ':' }, 2))
                .ToList();
            var fields = (request.QueryString["Fields"] ?? string.Empty)
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            var result = new JArray();
            foreach (var record in records)
            {
                if (filters.All(filter => filter.Length == 2
                    && string.Equals(record[filter[0]]?.ToString(), filter[1], StringComparison.OrdinalIgnoreCase)))
                {
                    var copy = (JObject)record.DeepClone();
                    if (fields.Length > 0)
                    {
                        foreach (var name in copy.Properties().Select(field => field.Name).Where(name => !fields.Contains(name)).ToList())
                        {
                            copy.Remove(name);
                        }
                    }
                    result.Add(copy);
                }
            }
            return result;
        }

        private static string Error(int status, string message)
        {
            return new JObject { ["Code"] = status.ToString(), ["Message"] = message }.ToString(Formatting.None);
        }
    }
}
