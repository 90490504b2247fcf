/*
 * Holds a base address and an activation path as static strings, assigned only after the licence
 * check in the static constructor succeeds.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Bralera.Common.Licensing.Activation
{
    [LicenseProvider(typeof(global::Licensing.KeyLicenseProvider))]
    public static class ActivationURLs
    {
        public static string MainUrl;

        public static string ActivationPostPath;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ActivationURLs()
        {
            LicenseManager.Validate(typeof(ActivationURLs));

            MainUrl = "https://licensing.bralera.com";
            ActivationPostPath = "/Api/Activate";
        }
    }
}
