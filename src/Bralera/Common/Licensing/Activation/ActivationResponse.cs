/*
 * Mutable data holder for an activation reply: raw licence bytes, a message, a device type and a
 * numeric id, with no logic beyond the licence check in its static constructor.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Bralera.Common.Licensing.Activation
{
    [LicenseProvider(typeof(global::Licensing.KeyLicenseProvider))]
    public class ActivationResponse
    {
        public byte[] License { [MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)]set; }

        public string Message { [MethodImpl(MethodImplOptions.NoInlining)]get;[MethodImpl(MethodImplOptions.NoInlining)]set; }

        public string DeviceType { [MethodImpl(MethodImplOptions.NoInlining)]get;[MethodImpl(MethodImplOptions.NoInlining)]set; }

        public int Id { [MethodImpl(MethodImplOptions.NoInlining)]get;[MethodImpl(MethodImplOptions.NoInlining)]set; }
        [MethodImpl(MethodImplOptions.NoInlining)]

        public ActivationResponse()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ActivationResponse()
        {
            // Runs once, before the first construction or static use, so new ActivationResponse()
            // throws if validation fails.
            LicenseManager.Validate(typeof(ActivationResponse));
        }
    }
}
