// Stand-in for the FluorineFx library, written from its callers (part 007, ObdeVexModel).

using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using FluorineFx.AMF3;
using FluorineFx.Messaging.Api.Service;

namespace FluorineFx.Net
{
    /// <summary>
    /// A client connection to an AMF remoting server over HTTP. Each Call is one POST to the
    /// connected URL whose body is AMF3: endpoint, destination, source, operation and the argument
    /// array. The answer is AMF3 too: a success flag, then the result (or the fault text). The
    /// answer goes to the callback on a pool thread; a failure on the way is reported through
    /// NetStatus with its exception.
    /// </summary>
    public class NetConnection
    {
        private string uri;
        private string credentials;

        public event ConnectHandler OnConnect;
        public event DisconnectHandler OnDisconnect;
        public event NetStatusEventHandler NetStatus;

        public ObjectEncoding ObjectEncoding { get; set; } = ObjectEncoding.AMF3;

        public bool Connected => uri != null;

        /// <summary>
        /// Sent with every call as HTTP basic authentication.
        /// </summary>
        public void SetCredentials(string userid, string password)
        {
            credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(userid + ":" + password));
        }

        /// <summary>
        /// HTTP remoting holds no open line: this only keeps the address for the calls.
        /// </summary>
        public void Connect(string command)
        {
            uri = command;
            OnConnect?.Invoke(this, EventArgs.Empty);
        }

        public void Call(string endpoint, string destination, string source, string operation, IPendingServiceCallback callback, params object[] arguments)
        {
            if (!Connected)
            {
                throw new InvalidOperationException("The connection is not connected");
            }
            if (ObjectEncoding != ObjectEncoding.AMF3)
            {
                throw new NotSupportedException("Only AMF3 is supported");
            }

            string target = uri;
            Task.Run(() =>
            {
                PendingServiceCall call;
                try
                {
                    call = Post(target, endpoint, destination, source, operation, arguments);
                }
                catch (Exception e)
                {
                    NetStatus?.Invoke(this, new NetStatusEventArgs("NetConnection.Call.Failed", e));
                    return;
                }
                callback.ResultReceived(call);
            });
        }

        public void Close()
        {
            if (uri == null)
            {
                return;
            }
            uri = null;
            OnDisconnect?.Invoke(this, EventArgs.Empty);
        }

        private PendingServiceCall Post(string target, string endpoint, string destination, string source, string operation, object[] arguments)
        {
            MemoryStream body = new MemoryStream();
            DataOutput output = new DataOutput(body);
            output.WriteObject(endpoint);
            output.WriteObject(destination);
            output.WriteObject(source);
            output.WriteObject(operation);
            output.WriteObject(arguments ?? new object[0]);

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(target);
            request.Method = "POST";
            request.ContentType = "application/x-amf";
            if (credentials != null)
            {
                request.Headers[HttpRequestHeader.Authorization] = "Basic " + credentials;
            }
            byte[] bytes = body.ToArray();
            request.ContentLength = bytes.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(bytes, 0, bytes.Length);
            }

            using (WebResponse response = request.GetResponse())
            using (Stream stream = response.GetResponseStream())
            {
                MemoryStream answer = new MemoryStream();
                stream.CopyTo(answer);
                answer.Position = 0;
                DataInput input = new DataInput(answer);
                bool isSuccess = (bool)input.ReadObject();
                return new PendingServiceCall(operation, isSuccess, input.ReadObject());
            }
        }

        private class PendingServiceCall : IPendingServiceCall
        {
            private readonly string operation;

            public PendingServiceCall(string operation, bool isSuccess, object result)
            {
                this.operation = operation;
                IsSuccess = isSuccess;
                Result = result;
            }

            public object Result { get; }

            public bool IsSuccess { get; }

            public override string ToString()
            {
                return IsSuccess ? operation + ": " + Result : operation + " failed: " + Result;
            }
        }
    }
}
