/*
 * Returns an Ok status, an empty message and a fixed left-ear air-conduction test dated today,
 * with readings of 10, 20 and 30 dB at 1500, 1000 and 250 Hz; no importer or serial port is used.
 */
using System.Threading.Tasks;

namespace ObdeVex.Model.Audiometry
{
    using ObdeVex.Model.Audiometry.Factories;
    using ObdeVex.Model.Audiometry.Interfacing;
    using System;

    public class MockedAudiometryTestFromDeviceService : IAudiometryTestFromDeviceService
    {
        public async Task<(ImportResult, string, AudiometryTest?)> TryGetDownloadResultsAsAudiometryTest()
        {
            return (ImportResult.Ok, string.Empty, new AudiometryTestBuilder()
                .HavingToneReadingSet(Domain.Ear.Left, ConductionType.Air, b => b
                    .HavingReading(ToneSpeechReadingType.AC, 1500, c => c.WithDecibels(10))
                    .HavingReading(ToneSpeechReadingType.AC, 1000, c => c.WithDecibels(20))
                    .HavingReading(ToneSpeechReadingType.AC, 250, c => c.WithDecibels(30)))
                .WithDateOfTest(DateTime.Today)
                .Build());
        }
    }
}
