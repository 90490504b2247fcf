using System;
using System.IO;
using ObdeVex.Modules.Common.Tools.Storage;

namespace ObdeVex.Modules.Common.Storage.Services
{
    /// <summary>
    /// Where the kiosk keeps the results of its tests: the Results folder beside the Unsent one in
    /// the user's documents, holding at most 10000 files.
    /// </summary>
    public class TeslaFileStorageSettingsFactory : IFileStorageSettingsFactory
    {
        private const int filesLimit = 10000;

        public FileStorageSettings GetSettings()
        {
            return new FileStorageSettings
            {
                StorageDirectoryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Bralera", "Obdevex BEEP", "Results"),
                FilesLimit = filesLimit,
            };
        }
    }
}
