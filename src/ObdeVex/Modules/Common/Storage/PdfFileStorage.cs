using System.IO;
using System.Linq;
using ObdeVex.Modules.Common.Tools;
using ObdeVex.Modules.Common.Tools.Storage;

namespace ObdeVex.Modules.Common.Storage
{
    /// <summary>
    /// Keeps result PDFs in the folder the storage settings name, one file per name: the name
    /// parts joined by underscores, as in "2024-01-31-14-05-09_Smith.pdf". After each save the
    /// limit checker trims the folder.
    /// </summary>
    public class PdfFileStorage : IFileStorage
    {
        private const string separator = "_";
        private const string extension = ".pdf";

        private readonly IFileStorageSettingsFactory fileStorageSettingsFactory;
        private readonly IStorageLimitChecker storageLimitChecker;

        public PdfFileStorage(IFileStorageSettingsFactory fileStorageSettingsFactory, IStorageLimitChecker storageLimitChecker)
        {
            this.fileStorageSettingsFactory = fileStorageSettingsFactory;
            this.storageLimitChecker = storageLimitChecker;
        }

        public bool FileExists(params object[] nameParams)
        {
            return File.Exists(GetFilePath(fileStorageSettingsFactory.GetSettings(), nameParams));
        }

        /// <summary>
        /// The folder is created when missing; a file of the same name is overwritten.
        /// </summary>
        public FileInfo Save(Stream stream, params object[] nameParams)
        {
            var settings = fileStorageSettingsFactory.GetSettings();
            Directory.CreateDirectory(settings.StorageDirectoryPath);
            var filePath = GetFilePath(settings, nameParams);
            using (var target = File.Create(filePath))
            {
                stream.CopyTo(target);
            }

            storageLimitChecker.HandleNewFileAppears(settings.StorageDirectoryPath, settings.FilesLimit);
            return new FileInfo(filePath);
        }

        /// <summary>
        /// Characters not allowed in file names become underscores.
        /// </summary>
        private static string GetFilePath(FileStorageSettings settings, object[] nameParams)
        {
            var invalidChars = Path.GetInvalidFileNameChars();
            var name = string.Join(separator, nameParams.Select(p => p?.ToString() ?? string.Empty));
            name = new string(name.Select(c => invalidChars.Contains(c) ? '_' : c).ToArray());
            return Path.Combine(settings.StorageDirectoryPath, name + extension);
        }
    }
}
