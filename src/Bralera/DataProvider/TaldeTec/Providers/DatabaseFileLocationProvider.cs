using System;
using System.IO;

namespace Bralera.DataProvider.TaldeTec.Providers
{
    /// <summary>
    /// Places the TaldeTec database in the user's application data folder, creating the folder if
    /// it is missing.
    /// </summary>
    public class DatabaseFileLocationProvider : IDatabaseFileLocationProvider
    {
        private const string DatabaseFileName = "TaldeTec.s3db";

        /// <summary>
        /// Path of the database file.
        /// </summary>
        public string DatabasePath
        {
            get
            {
                var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Bralera", "ObdeVex");
                Directory.CreateDirectory(folder);
                return Path.Combine(folder, DatabaseFileName);
            }
        }
    }
}
