// Stand-in for the SELDAVEX in-house library, written from its caller (part 045).

using System;

namespace SELDAVEX.Common.Utilities
{
    /// <summary>
    /// An object passed by reference across application domains that stays alive for as long as the
    /// domain holding it does (no lease).
    /// </summary>
    public class EternalMarshalByRefObject : MarshalByRefObject
    {
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
