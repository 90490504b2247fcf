/*
 * Gives the path of a named folder under the user's application-data folder and makes sure that
 * folder exists by the time the constructor returns.
 */
using System;
using System.IO;

namespace Bralera.Common.Services
{
    public class DiskStorageProvider
    {
        public DiskStorageProvider(string subDirectory)
        {
            var dataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            // Sub-directory is created if it does not exist.
            string localAppStorage = Path.Combine(dataFolder, subDirectory);

            // Directory.CreateDirectory also creates missing parent folders, so a nested
            // subDirectory such as "a/b" works.
            if (!Directory.Exists(localAppStorage))
            {
                Directory.CreateDirectory(localAppStorage);
            }

            StoragePath = localAppStorage;
        }

        public string StoragePath { get; }
    }
}
