/*
 * Mutable bag of the values for an activation request: product key and id, hardware and device
 * identifiers, customer and machine details, the software version and any previous licence bytes.
 * It has no validation or behaviour of its own. The static constructor checks the type's licence
 * before the first instance can be created.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Bralera.Common.Licensing.Activation
{
    [LicenseProvider(typeof(global::Licensing.KeyLicenseProvider))]
    public class LicenseActivationProperties
    {
        public string ProductKey { [MethodImpl(MethodImplOptions.NoInlining)]get;[MethodImpl(MethodImplOptions.NoInlining)]set; }

        /// <summary>
        /// Guid is a value type, so an unset ProductId reads as Guid.Empty rather than null.
        /// </summary>
        public Guid ProductId { [MethodImpl(MethodImplOptions.NoInlining)]get;[MethodImpl(MethodImplOptions.NoInlining)]set; }

        public string PcHardwareId { [MethodImpl(MethodImplOptions.NoInlining)]get;[MethodImpl(MethodImplOptions.NoInlining)]set; }

        public string CustomerName { [MethodImpl(MethodImplOptions.NoInlining)]get;[MethodImpl(MethodImplOptions.NoInlining)]set; }

        public string CompanyName { [MethodImpl(MethodImplOptions.NoInlining)]get;[MethodImpl(MethodImplOptions.NoInlining)]set; }

        public string Email { [MethodImpl(MethodImplOptions.NoInlining)]get;[MethodImpl(MethodImplOptions.NoInlining)]set; }

        public string UserName { [MethodImpl(MethodImplOptions.NoInlining)]get;[MethodImpl(MethodImplOptions.NoInlining)]set; }

        public string ComputerName { [MethodImpl(MethodImplOptions.NoInlining)]get;[MethodImpl(MethodImplOptions.NoInlining)]set; }

        /// <summary>
        /// Null until assigned. The property keeps the array reference it is given, so later
        /// changes to that array show through.
        /// </summary>
        public byte[] OldLicense { [MethodImpl(MethodImplOptions.NoInlining)]get;[MethodImpl(MethodImplOptions.NoInlining)]set; }

        public string DeviceSerialNumber { [MethodImpl(MethodImplOptions.NoInlining)]get;[MethodImpl(MethodImplOptions.NoInlining)]set; }

        public string DeviceHardwareId { [MethodImpl(MethodImplOptions.NoInlining)]get;[MethodImpl(MethodImplOptions.NoInlining)]set; }

        public string SoftwareVersion { [MethodImpl(MethodImplOptions.NoInlining)]get;[MethodImpl(MethodImplOptions.NoInlining)]set; }

        /// <summary>
        /// Leaves every string property and OldLicense null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]

        public LicenseActivationProperties()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static LicenseActivationProperties()
        {
            LicenseManager.Validate(typeof(LicenseActivationProperties));
        }
    }
}
