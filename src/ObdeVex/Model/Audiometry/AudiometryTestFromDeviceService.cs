/*
 * Fetches results through the 270-series importer and decodes them into an audiometry test. Import
 * runs on a thread-pool task, and MakeDownload follows only when Import reports Ok. The download's
 * binary data is then decoded using the importer's device settings. The returned test is null
 * whenever the import fails.
 */
using ObdeVex.Model.Audiometry.Interfacing;
using System.Threading.Tasks;

namespace ObdeVex.Model.Audiometry
{
    public class AudiometryTestFromDeviceService : IAudiometryTestFromDeviceService
    {
        private ObdeVex.Model.Audiometry.Interfacing.ImportFrom270 series270Importer;

        public AudiometryTestFromDeviceService(ObdeVex.Model.Audiometry.Interfacing.ImportFrom270 series270Importer)
        {
            this.series270Importer = series270Importer;
        }

        public async Task<(ImportResult, string, AudiometryTest?)> TryGetDownloadResultsAsAudiometryTest()
        {
            Domain.Download? download = null;
            var result = ImportResult.Ok;
            var message = "";

            // The locals are written inside the task and read only after it is awaited, so the
            // reads see the values the task set.
            await Task.Run(() =>
            {
                (ImportResult, string) retvalues = series270Importer.Import();
                result = retvalues.Item1;
                message = retvalues.Item2;
                if (result == ImportResult.Ok)
                {
                    download = series270Importer.MakeDownload();
                }
            }).ConfigureAwait(false);

            AudiometryTest? adtest = null;

            if (download != null)
            {
                adtest = AudiogramTestLoader.LoadFromBinary(download.Test.Data, series270Importer.GetDeviceSettings(), TestSourceType.Download);
            }

            return (result, message, adtest);
        }
    }
}
