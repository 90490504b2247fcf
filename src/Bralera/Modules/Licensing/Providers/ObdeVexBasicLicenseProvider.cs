/*
 * Supplies the basic license by default, set in the constructor. LicenseInfo can be replaced
 * later, but assigning it does not invoke LicenseChanged, which this class never calls.
 */
using Bralera.Common.Licensing.Model;
using Bralera.Common.Licensing.Providers;
using System;

namespace Bralera.Modules.Licensing.Providers
{
    public class ObdeVexBasicLicenseProvider : ILicenseProvider
    {
        public ObdeVexBasicLicenseProvider()
        {
            this.LicenseInfo = new ObdeVexBasicLicenseInformation();
        }

        public Action LicenseChanged
        {
            get;
            set;
        }

        public LicenseInformation LicenseInfo
        {
            get;
            set;
        }
    }
}
