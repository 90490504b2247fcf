/*
 * Runs the automatic audiometer through the LoadIt wrapper, which writes its result to temp.dat in
 * the storage folder, then parses that file into an audiometry test.
 */
using Bralera.Common.Logging;
using Bralera.Common.Services;
using ObdeVex.Model.Audiometry;
using Bralera.Hardware.Common.LoadItWrapper;
using System.IO;
using System.Threading.Tasks;

namespace CorityAPI.Integration.Module.Providers
{
    public class LoadItTestProvider
    {
        private DiskStorageProvider diskStorageProvider;
        private ILogger logger;

        public LoadItTestProvider(
            DiskStorageProvider diskStorageProvider,
            ILogger logger)
        {
            this.diskStorageProvider = diskStorageProvider;
            this.logger = logger;
        }

        public async Task<AudiometryTest> RetrieveAudiometryTest()
        {
            var tempDataFile = Path.Combine(diskStorageProvider.StoragePath, "temp.dat");

            logger.Log(LogType.Debug, "Result file temp path is: " + tempDataFile + ".");

            // Any leftover file is deleted first so that a result from an earlier run cannot be
            // mistaken for this run's result.
            if (File.Exists(tempDataFile))
            {
                logger.Log(LogType.Debug, "Result file exists, it will attempt to remove it.");
                File.Delete(tempDataFile);
            }

            // Loading is tried only when the launch reports success; a failed launch or an
            // unreadable file both give null.
            if (await LoadItInvoker.TryLaunchAutomaticAudiometerAsync(
                tempDataFile)
                && AudiogramTestLoader.TryLoadFromFile(tempDataFile,
                out AudiometryTest audiometryTest))
            {
                return audiometryTest;
            }
            else
            {
                return null;
            }
        }
    }
}
