using System.IO;
using System.Linq;
using ObdeVex.Modules.Common.Tools.Storage;

namespace ObdeVex.Modules.Common.Storage.Services
{
    /// <summary>
    /// Keeps a storage folder at most at its limit of files by deleting the oldest ones (by last
    /// write time) after a new file appears.
    /// </summary>
    public class StorageLimitChecker : IStorageLimitChecker
    {
        public void HandleNewFileAppears(string storageDirectoryPath, int limit)
        {
            var files = new DirectoryInfo(storageDirectoryPath).GetFiles().OrderBy(f => f.LastWriteTimeUtc).ToList();
            foreach (var file in files.Take(files.Count - limit))
            {
                file.Delete();
            }
        }
    }
}
