using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Bralera.Common.Licensing.Activation
{
    /// <summary>
    /// The activation outcome. Every property is get-only, so only code inside this class can give
    /// it a value.
    /// </summary>
    [LicenseProvider(typeof(global::Licensing.KeyLicenseProvider))]
    public class ActivationResult
    {
        /// <summary>
        /// the license that was sent back from the web service
        /// </summary>
        public byte[] License { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// the message or error that was sent back
        /// </summary>
        public string Message { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// returned status from the response.
        /// </summary>
        public int StatusCode { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ActivationResult()
        {
            // This check runs before the first use of the type. A LicenseException thrown here
            // reaches callers wrapped in TypeInitializationException.
            LicenseManager.Validate(typeof(ActivationResult));
        }
    }
}
