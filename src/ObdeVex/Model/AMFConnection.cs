/*
 * Holds the endpoint URL, credentials and remote service name that each RemoteCall connects with
 * and sends its call to.
 */
namespace ObdeVex.Model
{
    public class AMFConnection
    {
        public AMFConnection(string url, AMFCredentials credentials)
        {
            URL = url;
            Credentials = credentials;
        }

        public string URL { get; set; }
        public AMFCredentials Credentials { get; set; }
        public string Service { get; set; }
    }
}
