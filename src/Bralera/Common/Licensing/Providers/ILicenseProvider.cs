/*
 * Declares a provider that holds settable license information and a settable callback for license
 * changes.
 */
using Bralera.Common.Licensing.Model;
using System;

namespace Bralera.Common.Licensing.Providers
{
    public interface ILicenseProvider
    {
        Action LicenseChanged { get; set; }
        LicenseInformation LicenseInfo { get; set; }
    }
}
