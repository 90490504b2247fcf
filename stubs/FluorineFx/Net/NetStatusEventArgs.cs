// Stand-in for the FluorineFx library, written from its callers (part 007, ObdeVexModel).

using System;

namespace FluorineFx.Net
{
    public delegate void ConnectHandler(object sender, EventArgs e);

    public delegate void DisconnectHandler(object sender, EventArgs e);

    public delegate void NetStatusEventHandler(object sender, NetStatusEventArgs e);

    /// <summary>
    /// A status report of a connection: a text, and the exception when a call failed on the way.
    /// </summary>
    public class NetStatusEventArgs : EventArgs
    {
        public NetStatusEventArgs(string info, Exception exception)
        {
            Info = info;
            Exception = exception;
        }

        public string Info { get; }

        public Exception Exception { get; }
    }
}
