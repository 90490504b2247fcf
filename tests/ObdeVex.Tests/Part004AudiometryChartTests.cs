/*
 * Checks the audiogram chart's models that need no drawing. ReadingTypeHolder raises
 * ReadingTypeModelChanged only when a value actually changes. NormCurveViewModel finds the level
 * at which its curve reaches a percentage by interpolating between its points in level order.
 * SrtPointViewModel's HasLevel follows whether Level is set.
 */
using System.Collections.Generic;
using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Common.AudiometryChart.ViewModels;
using ObdeVex.Common.AudiometryChart.ViewModels.Speech;
using ObdeVex.Model.Audiometry;
using Xunit;
using Ear = ObdeVex.Domain.Ear;

namespace ObdeVex.Tests
{
    /// <summary>
    /// The parts of the audiogram chart that load without WPF; the drawing itself is WPF.
    /// </summary>
    public class Part004AudiometryChartTests
    {
        [Fact]
        public void ReadingTypeChoiceReportsEachRealChangeOnce()
        {
            var holder = new ReadingTypeHolder();
            var changes = new List<string>();
            holder.ReadingTypeModelChanged += (sender, e) => changes.Add(e.PropertyName);

            // Setting Bone a second time, and setting Ear.None when it is already the value, raise
            // nothing.
            holder.ConductionType = ConductionType.Bone;
            holder.ConductionType = ConductionType.Bone;
            holder.Masked = true;
            holder.SelectedEar = Ear.None;
            holder.SelectedEar = Ear.Left;

            Assert.Equal(new[] { "ConductionType", "Masked", "SelectedEar" }, changes);
        }

        [Fact]
        public void NormCurveReachesFiftyPercentBetweenItsPoints()
        {
            NormPointViemModel Point(double level, double percentage) => new NormPointViemModel { Level = level, Percentage = percentage };

            // Points come in any order; the curve runs in level order.
            var curve = new NormCurveViewModel(new[] { Point(30, 100), Point(0, 0), Point(20, 60), Point(10, 20) },
                NormTypes.PhoneNorm, Syllabication.Multi);
            var onPoint = new NormCurveViewModel(new[] { Point(10, 20), Point(20, 50), Point(30, 90) },
                NormTypes.FreeFieldNorm, Syllabication.Single);
            var low = new NormCurveViewModel(new[] { Point(10, 10), Point(40, 40) }, NormTypes.PhoneNorm, Syllabication.Single);

            // Sorted by level, the points are (0,0), (10,20), (20,60), (30,100). 50 % lies between
            // 20 % at 10 and 60 % at 20, so the level is 10 + (50-20)/(60-20)·10 = 17.5.
            Assert.Equal(17.5, curve.GetLevelAt(50));
            // When a point sits exactly at 50 %, its own level is returned.
            Assert.Equal(20, onPoint.GetLevelAt(50));
            // This curve tops out at 40 %, so it never reaches 50 % and gives null.
            Assert.Null(low.GetLevelAt(50));
        }

        [Fact]
        public void SpeechThresholdMarkShowsOnlyWhileItHasALevel()
        {
            // A new mark, with no ear set.
            var srt = new SrtPointViewModel();

            srt.Level = 35;
            bool shownWithLevel = srt.HasLevel;
            srt.Level = null;

            Assert.True(shownWithLevel);
            Assert.False(srt.HasLevel);
            // Marks of any ear but the right stand at 52 %, off the right ear's 50 %.
            Assert.Equal(52, srt.Percentage);
        }
    }
}
