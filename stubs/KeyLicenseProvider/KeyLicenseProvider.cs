// Stand-in for the component licence provider of the obfuscated licensing runtime (032 src/Licensing),
// which cannot be built: its key makers, its licence records and the licence server it asks are hidden
// or missing. This stand-in grants no licence: every type that asks for one through
// LicenseManager.Validate is refused.
using System;
using System.ComponentModel;

namespace Licensing
{
    public class KeyLicenseProvider : LicenseProvider
    {
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            if (allowExceptions)
            {
                throw new LicenseException(type, instance, "No licence is granted for " + type.FullName + ".");
            }

            return null;
        }
    }
}
