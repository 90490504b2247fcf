/*
 * Replaces the reading sets in a staging test's audiogram data with those currently held by the
 * speech and tone result view models. Device settings, test type, average noise, examiner, source
 * type and extension data come from the parsed stored data. The date is taken from the staging
 * test itself, and the rebuilt test is serialized back into it.
 */
using ObdeVex.Modules.Audiometer.ViewModels.Speech;
using ObdeVex.Modules.Audiometer.ViewModels.Tone;
using ObdeVex.Modules.Common.Model;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.Factories;

namespace ObdeVex.Modules.Audiometer.Services
{
    public class FillStagingTestDataService
    {
        private readonly AudiogramParser audiogramParser;

        public FillStagingTestDataService(AudiogramParser audiogramParser)
        {
            this.audiogramParser = audiogramParser;
        }

        public void FillAudiometryData(StagingTest target, SpeechTestResultViewModel speechTestResultsVM, ToneResultViewModel toneResultsVM)
        {
            // A null target, unparsable data or a null parse result leaves the staging data
            // unchanged.
            if (target != null && audiogramParser.TryParse(target.Data, out AudiometryTest audTest) && audTest != null)
            {
                var builder = new AudiometryTestBuilder();
                builder
                    .HavingDeviceSettings(audTest.DeviceSettings)
                    .WithAudiogramTestType(audTest.TestType)
                    .WithAverageNoise(audTest.AverageNoise)
                    .WithDateOfTest(target.Date)
                    .WithExaminer(audTest.Examiner)
                    .WithTestSourceType(audTest.TestSourceType)
                    .WithExtensionData(audTest.ExtensionData);

                // Speech sets are added before tone sets, and reading sets from the old data are
                // not kept.
                foreach (ReadingSet readingSet in speechTestResultsVM.GetCurrentReadingSets())
                {
                    builder.HavingReadingSet(readingSet);
                }

                foreach (ReadingSet readingSet in toneResultsVM.GetCurrentReadingSets())
                {
                    builder.HavingReadingSet(readingSet);
                }

                target.Data = audiogramParser.Serialize(builder.Build());
            }
        }
    }
}
