/*
 * Username and password pair that RemoteCall hands to its NetConnection before connecting.
 */
namespace ObdeVex.Model
{
    public class AMFCredentials
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
