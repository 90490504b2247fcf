/*
 * Fills a tone result view model with two air-conduction, unaided sample audiograms (one per ear),
 * a labelled straight curve and a preset edit point. For each ear, readings go through a
 * ToneReadingSetBuilder and are built into a reading set. That set is then wrapped with a shared
 * colour provider and appended to VisibleReadingSets. The curve goes into the separate
 * GenericCurves collection.
 */
using System.Collections.Generic;
using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Common.AudiometryChart.ViewModels;
using ObdeVex.Domain;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.Factories;
using ObdeVex.Modules.Audiometer.ViewModels.Tone;

namespace ObdeVex.Modules.Audiometer.DesignTimeViewModels
{
    internal class DesignTimeToneResultViewModel : ToneResultViewModel
    {
        public DesignTimeToneResultViewModel()
        {
            // Right ear: eleven AC readings at frequencies from 125 to 8000, with levels between
            // 10 and 30 dB.
            var rightBuilder = new ToneReadingSetBuilder(Ear.Right, ConductionType.Air, AidedType.Unaided);
            rightBuilder.HavingReading(ToneSpeechReadingType.AC, 125, c => c.WithDecibels(20));
            rightBuilder.HavingReading(ToneSpeechReadingType.AC, 250, c => c.WithDecibels(20));
            rightBuilder.HavingReading(ToneSpeechReadingType.AC, 500, c => c.WithDecibels(20));
            rightBuilder.HavingReading(ToneSpeechReadingType.AC, 750, c => c.WithDecibels(30));
            rightBuilder.HavingReading(ToneSpeechReadingType.AC, 1000, c => c.WithDecibels(10));
            rightBuilder.HavingReading(ToneSpeechReadingType.AC, 1500, c => c.WithDecibels(20));
            rightBuilder.HavingReading(ToneSpeechReadingType.AC, 2000, c => c.WithDecibels(10));
            rightBuilder.HavingReading(ToneSpeechReadingType.AC, 3000, c => c.WithDecibels(30));
            rightBuilder.HavingReading(ToneSpeechReadingType.AC, 4000, c => c.WithDecibels(20));
            rightBuilder.HavingReading(ToneSpeechReadingType.AC, 6000, c => c.WithDecibels(20));
            rightBuilder.HavingReading(ToneSpeechReadingType.AC, 8000, c => c.WithDecibels(20));

            // Both ear sets get this one provider instance, so their colours come from the same
            // source.
            ITestColorProvider testColor = new BasicTestColorProvider();
            // The right set is added first, so it comes before the left set in VisibleReadingSets;
            // the speech sample reuses this collection in that order.
            VisibleReadingSets.Add(new ToneReadingSetViewModel(rightBuilder.Build(), testColor));

            // Both points have Y = 5 and the X values run from -10 to 120, so they form one
            // straight line with the Min label at the X = 120 point.
            var curvePoints = new List<GenericPointViewModel>
            {
                new GenericPointViewModel { X = -10, Y = 5 },
                new GenericPointViewModel { X = 120, Y = 5, Text = "Min" }
            };

            // The curve is added between the two ear sets, but GenericCurves is a separate
            // collection, so the reading set order is unchanged.
            GenericCurves.Add(new GenericCurveViewModel(curvePoints));

            // Left ear: the same eleven frequencies, at 50 dB for most of them, 70 at 1500 and 20
            // at 125 and 8000, so it sits well apart from the right curve.
            var leftBuilder = new ToneReadingSetBuilder(Ear.Left, ConductionType.Air, AidedType.Unaided);
            leftBuilder.HavingReading(ToneSpeechReadingType.AC, 125, c => c.WithDecibels(20));
            leftBuilder.HavingReading(ToneSpeechReadingType.AC, 250, c => c.WithDecibels(50));
            leftBuilder.HavingReading(ToneSpeechReadingType.AC, 500, c => c.WithDecibels(50));
            leftBuilder.HavingReading(ToneSpeechReadingType.AC, 750, c => c.WithDecibels(50));
            leftBuilder.HavingReading(ToneSpeechReadingType.AC, 1000, c => c.WithDecibels(50));
            leftBuilder.HavingReading(ToneSpeechReadingType.AC, 1500, c => c.WithDecibels(70));
            leftBuilder.HavingReading(ToneSpeechReadingType.AC, 2000, c => c.WithDecibels(50));
            leftBuilder.HavingReading(ToneSpeechReadingType.AC, 3000, c => c.WithDecibels(50));
            leftBuilder.HavingReading(ToneSpeechReadingType.AC, 4000, c => c.WithDecibels(50));
            leftBuilder.HavingReading(ToneSpeechReadingType.AC, 6000, c => c.WithDecibels(50));
            leftBuilder.HavingReading(ToneSpeechReadingType.AC, 8000, c => c.WithDecibels(20));

            VisibleReadingSets.Add(new ToneReadingSetViewModel(leftBuilder.Build(), testColor));

            // The preset edit point is level 120 at frequency 1000, a frequency where both ears
            // have a reading.
            EditedDecibelsLevel = 120;
            EditedFrequency = 1000;
        }
    }
}
