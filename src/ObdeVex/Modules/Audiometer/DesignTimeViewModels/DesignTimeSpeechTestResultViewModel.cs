/*
 * Builds a speech test result view model holding fixed sample data. It takes its audiogram from a
 * sample tone result view model, and adds one right-ear speech reading set drawn in blue.
 */
using System.Windows.Media;
using ObdeVex.Common.AudiometryChart.ViewModels;
using ObdeVex.Model.Audiometry.Factories;
using ObdeVex.Domain;
using ObdeVex.Model.Audiometry;
using ObdeVex.Modules.Audiometer.ViewModels.Speech;

namespace ObdeVex.Modules.Audiometer.DesignTimeViewModels
{
    public class DesignTimeSpeechTestResultViewModel : SpeechTestResultViewModel
    {
        public DesignTimeSpeechTestResultViewModel()
        {
            // Takes the two ear sets built by the sample tone view model, right then left.
            AudiogramResults = new DesignTimeToneResultViewModel().VisibleReadingSets;

            // Seven AC readings, each marked multi-syllable. The first number rises from 0 to 120,
            // and the second peaks at 90 where the first is 50.
            var readingSet = new SpeechReadingSetBuilder(Ear.Right, ConductionType.Phones)
                .HavingReading(ToneSpeechReadingType.AC, 0, 60)
                    .WithSyllabication(Syllabication.Multi)
                .HavingReading(ToneSpeechReadingType.AC, 30, 20)
                    .WithSyllabication(Syllabication.Multi)
                .HavingReading(ToneSpeechReadingType.AC, 40, 60)
                    .WithSyllabication(Syllabication.Multi)
                .HavingReading(ToneSpeechReadingType.AC, 50, 90)
                    .WithSyllabication(Syllabication.Multi)
                .HavingReading(ToneSpeechReadingType.AC, 60, 30)
                    .WithSyllabication(Syllabication.Multi)
                .HavingReading(ToneSpeechReadingType.AC, 80, 20)
                    .WithSyllabication(Syllabication.Multi)
                .HavingReading(ToneSpeechReadingType.AC, 120, 60)
                    .WithSyllabication(Syllabication.Multi)
                .Build();

            // SpeechResults is added to rather than assigned, so it must already exist after the
            // base constructor runs.
            SpeechResults.Add(new SpeechReadingSetViewModel(readingSet, Brushes.Blue));
        }
    }
}
