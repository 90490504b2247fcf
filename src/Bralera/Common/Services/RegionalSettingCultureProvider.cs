/*
 * Returns the culture of the user's regional settings on Windows through a kernel32 call, and uses
 * the current culture elsewhere.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Bralera.Common.Services
{
    public static class RegionalSettingCultureProvider
    {
        [DllImport("kernel32.dll")]
        static extern int GetUserDefaultLCID();

        /// <summary>
        /// The culture of the user's Windows regional settings; off Windows, the current culture.
        /// </summary>
        static public CultureInfo CurrentCulture
        {
            get
            {
                if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                    return CultureInfo.CurrentCulture;

                // A fresh CultureInfo is built on every read, so a change to the regional settings
                // is picked up on the next read.
                return new CultureInfo(GetUserDefaultLCID());
            }
        }
    }
}
