using System;
using System.Collections.Generic;
using System.Linq;
using ObdeVex.Model.Audiometry;
using MathNet.Spatial.Euclidean;

namespace ObdeVex.Modules.Audiometer.Controls.IndicatorCalculators;

public class SrtCalculator
{
    /// <summary>
    /// Calculation drawing line:
    ///  - If the only tone reading was found at 50% don't draw the line and just return its intensity; else
    ///  - Draw a line from (0, 50) to (120, 50) and compute the intersections with the lines delimited by two following readings
    ///  - Return the first intersection that lies within the segment of its two readings
    /// </summary>
    public double? CalculateSrt(IEnumerable<SrtCalculationReading> readings)
    {
        // Sorting by intensity makes neighbouring readings form left-to-right segments, so the
        // first crossing found is at the lowest intensity.
        var sortedList = readings.OrderBy(a => a.Intensivity).ToList();
        // The shortcut applies only to exactly one tone reading at 50%. Any other lone tone falls
        // through, has no tone pair to join, and gives null.
        if (sortedList.Where(x => x.ToneSpeechReading == ToneSpeechReadingType.AC).Count() == 1)
        {
            var val = sortedList.Where(x => x.ToneSpeechReading == ToneSpeechReadingType.AC).FirstOrDefault();
            if (val.Recognition == 50)
            {
                return val.Intensivity;
            }
        }

        var line2d = new Line2D(new Point2D(0, 50), new Point2D(120, 50));
        foreach (var currentReading in sortedList)
        {
            if (sortedList.First() == currentReading)
            {
                continue;
            }
            // Speech readings stay in the list, so a tone after a speech reading is paired with it
            // and skipped, not with the earlier tone.
            var previousReading = sortedList[sortedList.IndexOf(currentReading) - 1];
            if (currentReading.ToneSpeechReading == ToneSpeechReadingType.Speech ||
                previousReading.ToneSpeechReading == ToneSpeechReadingType.Speech)
            {
                continue;
            }
            var point = new Point2D(previousReading.Intensivity, previousReading.Recognition);
            var nextPoint = new Point2D(currentReading.Intensivity, currentReading.Recognition);
            // Two equal points make no segment.
            if (point.Equals(nextPoint))
            {
                continue;
            }

            var currentLine = new Line2D(point, nextPoint);
            var intersection = currentLine.IntersectWith(line2d);
            // The crossing must fall between the two readings' intensities to count.
            if (intersection is not null &&
                intersection.Value.X >= previousReading.Intensivity &&
                intersection.Value.X <= currentReading.Intensivity)
            {
                return intersection.Value.X;
            }

            // A flat segment at 50% gives no single crossing, so its left reading's intensity is
            // returned.
            if (point.Y == 50 && line2d.IsParallelTo(currentLine))
            {
                return point.X;
            }
        }

        return null;
    }
}
