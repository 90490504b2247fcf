/*
 * Implements IDeviceService by asking the remote deviceService for the device list. Each call
 * opens its own connection, and the result arrives as a list through ServiceBase.CallList.
 */
using System.Collections.Generic;
using ObdeVex.Domain;
using ObdeVex.Model.Services;
using System.Threading.Tasks;

namespace ObdeVex.Model
{
    public class AudaeraDeviceService : ServiceBase, IDeviceService
    {
        public AudaeraDeviceService(string url, AMFCredentials credentials)
            : base(url, credentials)
        {
        }

        protected override AMFConnection Connection
        {
            get { return new AMFConnection(URL, Credentials) { Service = "deviceService" }; }
        }

        public Task<IList<Device>> GetDevices()
        {
            return CallList<Device>("getDevices", new object[] { });
        }
    }
}
