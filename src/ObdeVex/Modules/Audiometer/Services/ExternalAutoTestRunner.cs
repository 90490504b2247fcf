/*
 * Runs an external automatic audiometer that writes its results to a fixed temp.dat file under the
 * disk storage path, then loads that file as an audiometry test. RunAsync returns null when the
 * launch reports failure or the file cannot be loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Bralera.Common.Services;
using Bralera.DataProvider;
using Bralera.Hardware.Common.LoadItWrapper;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.Factories;
using Reading = ObdeVex.Model.Audiometry.Reading;

namespace ObdeVex.Modules.Audiometer.Services
{
    public class ExternalAutoTestRunner
    {
        #region Private Fields

        private readonly DiskStorageProvider diskStorageProvider;

        private uint[] frequencies = { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };

        #endregion

        #region Constructors

        public ExternalAutoTestRunner(DiskStorageProvider diskStorageProvider)
        {
            this.diskStorageProvider = diskStorageProvider;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Runs the external auto-test.
        /// </summary>
        public async Task<AudiometryTest> RunAsync()
        {
            var tempDataFile = Path.Combine(this.diskStorageProvider.StoragePath, "temp.dat");

            // ConfigureAwait(true) resumes on the captured context, so the caller continues on its
            // original thread.
            var result = await LoadItInvoker.TryLaunchAutomaticAudiometerAsync(tempDataFile).ConfigureAwait(true);

            // Short-circuit evaluation means the file is only read after the launcher reports
            // success.
            if (result && ObdeVex.Model.Audiometry.AudiogramTestLoader.TryLoadFromFile(tempDataFile, out AudiometryTest audiometryTest))
            {
                return audiometryTest;
            }

            return null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Reads 36 bytes as 12 records of 3 bytes each: a 2-byte intensity decoded with
        /// BitConverter in machine byte order, then a 1-byte score percentage. For example, record
        /// 2 takes its intensity from bytes 6 and 7 and its score from byte 8. Input of any other
        /// length gives an empty list.
        /// </summary>
        private List<Reading> CreateSpeechReadings(byte[] thresholdData, ToneSpeechReadingType toneSpeechReadingType)
        {
            List<Reading> readings = new List<Reading>();

            if (thresholdData.Length != 36)
            {
                return readings;
            }

            for (int i = 0; i < 12; i++)
            {
                short intensityValue = BitConverter.ToInt16(new[] { thresholdData[i * 3], thresholdData[i * 3 + 1] }, 0);

                // Skipped records are dropped rather than kept as placeholders, so the result can
                // hold fewer than 12 readings.
                if (intensityValue != -20) // -20 means not tested
                {
                    var intensity = intensityValue;
                    var scorePercentage = thresholdData[i * 3 + 2];
                    readings.Add(
                        new SpeechReadingBuilder(toneSpeechReadingType, intensity, scorePercentage).Build());
                }
            }

            return readings;
        }

        #endregion
    }
}
