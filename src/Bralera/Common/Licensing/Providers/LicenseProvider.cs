using Bralera.Common.Licensing.Model;
using System;

namespace Bralera.Common.Licensing.Providers
{
    /// <summary>
    /// Holds the application's feature licence, shared by everyone who resolves it, and calls
    /// LicenseChanged whenever another licence is set. It starts with none.
    /// </summary>
    public class LicenseProvider : ILicenseProvider
    {
        private LicenseInformation licenseInfo;

        public Action LicenseChanged { get; set; }

        public LicenseInformation LicenseInfo
        {
            get { return licenseInfo; }
            set
            {
                if (licenseInfo != value)
                {
                    licenseInfo = value;
                    LicenseChanged?.Invoke();
                }
            }
        }
    }
}
