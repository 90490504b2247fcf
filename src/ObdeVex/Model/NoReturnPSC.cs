/*
 * Sends one remote call whose result value is ignored and exposes its outcome as a task. Call
 * starts the request. Whichever of ResultReceived or Error comes first closes the connection and
 * settles the task exactly once.
 */
using System;
using FluorineFx.Net;
using System.Threading.Tasks;

namespace ObdeVex.Model
{
    public class NoReturnPsc : RemoteCall
    {
        public TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();

        public NoReturnPsc(AMFConnection c, string m, object[] p)
            : base(c, m, p)
        {
        }

        public Task<bool> Task
        {
            get { return tcs.Task; }
        }

        public override void ResultReceived(FluorineFx.Messaging.Api.Service.IPendingServiceCall call)
        {
            Console.WriteLine("NR [" + name + "] " + call.Result);
            // tcs becomes null after the first outcome, so any later callback or Error is ignored
            // rather than setting the task twice.
            if (tcs != null)
            {
                Close();

                if (call.IsSuccess)
                    tcs.SetResult(true);
                else
                    tcs.SetException(new Exception(call.ToString()));

                tcs = null;
            }
        }

        internal override void Error(Exception e)
        {
            if (tcs != null)
            {
                Close();
                tcs.SetException(e);
                tcs = null;
            }
        }

        public Task Call()
        {
            Console.WriteLine(">> [" + name + "]");
            // Taken before the call: the answer comes on a pool thread and may clear tcs first.
            Task<bool> task = Task;
            // "my-amf" is passed as the endpoint id, and this object is the callback that receives
            // the answer.
            Connection.Call("my-amf", ConnectionDetails.Service, "client", name, this, parameters);
            return task;
        }
    }
}
