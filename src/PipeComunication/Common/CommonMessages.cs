/*
 * Control strings sent through MessageReceived alongside peer text, or sent to the peer as Alive.
 */
namespace PipeComunication.Common
{
    public class CommonMessages
    {
        public const string IncomingConnection = "IncomingConnection";
        public const string ServerDisabled = "ServerDisabled";
        public const string Alive = "Alive";
    }
}
