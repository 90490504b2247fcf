/*
 * Shared plumbing for the remote services. Subclasses supply the service name through Connection.
 * Call, Call<T> and CallList turn a function name and its arguments into a task backed by a new
 * call object.
 */
using System.Threading.Tasks;

namespace ObdeVex.Model
{
    public abstract class ServiceBase
    {
        public ServiceBase(string url, AMFCredentials credentials)
        {
            URL = url;
            Credentials = credentials;
        }

        protected string URL { get; set; }
        protected AMFCredentials Credentials { get; set; }

        protected abstract AMFConnection Connection { get; }

        protected Task Call(string function, object[] parameters)
        {
            var psc = new NoReturnPsc(Connection, function, parameters);
            return psc.Call();
        }

        /// <summary>
        /// Any result that is not a ByteArray is cast straight to T.
        /// </summary>
        protected Task<T> Call<T>(string v1, object[] v2)
        {
            // A byte array arrives as an AMF3 ByteArray.
            return new MyPSC<T>(Connection, v1, v2, o => o is FluorineFx.AMF3.ByteArray bytes ? (T)(object)bytes.ToArray() : (T)o).Call();
        }

        protected Task<System.Collections.Generic.IList<T>> CallList<T>(string f, object[] parameters)
        {
            return MyPSC<T>.ListCaster(Connection, f, parameters).Call();
        }
    }
}
