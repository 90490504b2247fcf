/*
 * Reads and writes per-module settings as raw bytes through the remote preferencesService, keyed
 * by module id.
 */
using System;
using ObdeVex.Model.Services;
using System.Threading.Tasks;

namespace ObdeVex.Model
{
    public class AudaeraPreferencesService : ServiceBase, IPreferencesService
    {
        public AudaeraPreferencesService(string url, AMFCredentials credentials)
            : base(url, credentials)
        {
        }

        protected override AMFConnection Connection
        {
            get { return new AMFConnection(URL, Credentials) { Service = "preferencesService" }; }
        }

        /// <summary>
        /// The server sends an AMF3 ByteArray, which ServiceBase.Call&lt;T&gt; converts to byte[]
        /// before the cast.
        /// </summary>
        public Task<byte[]> GetSettings(Guid moduleId)
        {
            return Call<byte[]>("getSettings", new object[] { moduleId });
        }

        public Task SaveSettings(Guid moduleId, byte[] data)
        {
            return Call("saveSettings", new object[] { moduleId, data });
        }
    }
}
