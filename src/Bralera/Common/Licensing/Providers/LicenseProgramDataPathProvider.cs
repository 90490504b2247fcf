using System;
using System.IO;

namespace Bralera.Common.Licensing.Providers
{
    /// <summary>
    /// Gives the folder under the machine's program data that holds the licence file.
    /// </summary>
    public class LicenseProgramDataPathProvider
    {
        public string GetFullPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Bralera", "Licensing");
        }
    }
}
