/*
 * Turns one remote call into a task. Call sends the request with this object as the callback and
 * returns the task. The first of ResultReceived or Error to arrive completes the task, after which
 * tcs is null and further callbacks do nothing. A successful result passes through the transformer
 * given to the constructor, and ListCaster supplies one that casts each element of the returned
 * array to T.
 */
using FluorineFx.Messaging.Api.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ObdeVex.Model
{
    public class MyPSC<T> : RemoteCall
    {
        public TaskCompletionSource<T> tcs = new TaskCompletionSource<T>();
        private readonly TransformerFunction function;

        public MyPSC(AMFConnection c, string m, object[] p, TransformerFunction d)
            : base(c, m, p)
        {
            this.function = d;
        }

        public Task<T> Task
        {
            get { return tcs.Task; }
        }

        public override void ResultReceived(IPendingServiceCall call)
        {
            Console.WriteLine("RR [" + name + "] " + call.Result + "; " + tcs);
            // The null check lets only the first answer complete the task, since a second
            // SetResult or SetException on the same source would throw.
            if (tcs != null)
            {
                Close();
                if (call.IsSuccess)
                    tcs.SetResult(function(call.Result));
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

        public static MyPSC<IList<T>> ListCaster(AMFConnection c, string m, object[] p)
        {
            return new MyPSC<IList<T>>(c, m, p, (result) => {
                // A list arrives as an AMF3 array of objects.
                var list = ((System.Collections.IEnumerable)result).Cast<T>().ToList();
                return list;
            });
        }

        public Task<T> Call()
        {
            Console.WriteLine(">> [" + name + "]");
            // Taken before the call: the answer comes on a pool thread and may clear tcs first.
            Task<T> task = Task;
            Connection.Call("my-amf", ConnectionDetails.Service, "client", name, this, parameters);
            return task;
        }
        
        public delegate T TransformerFunction(Object result);
        
    }
}
