using System.Globalization;
using System.Runtime.InteropServices;

namespace Bralera.Common.Services
{
    public static class RegionalSettingCultureProvider
    {
        [DllImport("kernel32.dll")]
        static extern int GetUserDefaultLCID();

        static public CultureInfo CurrentCulture
        {
            get
            {
                return new CultureInfo(GetUserDefaultLCID());
            }
        }
    }
}
