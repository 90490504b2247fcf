/*
 * Rewrites a staging test's stored audiogram data so that it carries a different test source type.
 * The data is parsed and rebuilt with the same device settings, test type, average noise, date and
 * examiner plus the new source type. Each reading set is copied into the builder through the
 * reading-set copy service, and the result is serialized back into the same staging test.
 */
using ObdeVex.Model.Audiometry;
using ObdeVex.Modules.Audiometer.ViewModels.Tone;
using ObdeVex.Modules.Common.Model;
using ObdeVex.Model;
using ObdeVex.Modules.Audiometer.ViewModels.Speech;
using ObdeVex.Model.Audiometry.Factories;

namespace ObdeVex.Modules.Audiometer.Services
{
    public class AudiometryTestCopyService
    {
        private readonly AudiogramParser audiogramParser;
        private readonly ReadingSetsCopyService readingSetsCopyService;

        public AudiometryTestCopyService(AudiogramParser audiogramParser, ReadingSetsCopyService readingSetsCopyService)
        {
            this.audiogramParser = audiogramParser;
            this.readingSetsCopyService = readingSetsCopyService;
        }

        public void ModifyTestSourceType(StagingTest sourceTestType, TestSourceType testSourceType)
        {
            // When parsing fails the method does nothing, so the staging data keeps its old source
            // type.
            if (audiogramParser.TryParse(sourceTestType?.Data, out AudiometryTest audTest))
            {
                var builder = new AudiometryTestBuilder()
                    .HavingDeviceSettings(audTest.DeviceSettings)
                    .WithAudiogramTestType(audTest.TestType)
                    .WithAverageNoise(audTest.AverageNoise)
                    .WithDateOfTest(audTest.DateOfTest)
                    .WithExaminer(audTest.Examiner)
                    .WithTestSourceType(testSourceType);

                foreach (ReadingSet readingSet in audTest.ReadingSets)
                {
                    readingSetsCopyService.CopyReadingSet(builder, readingSet);
                }

                sourceTestType.Data = audiogramParser.Serialize(builder.Build());
            }
        }
    }
}
