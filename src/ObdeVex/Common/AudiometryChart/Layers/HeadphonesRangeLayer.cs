/*
 * Shades a semi-transparent polygon on the chart between a headphone level curve and the 120 row,
 * across the frequencies 125 to 8000. The curve is a map from frequency to level. The fill color
 * depends on the audiogram layout, the playback ear and the selected ear. Callers set the
 * properties and then call Draw, which rebuilds the shape. A null range clears the shape.
 */
using ObdeVex.Common.AudiometryChart.Controls;
using ObdeVex.Domain;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ObdeVex.Common.AudiometryChart.Layers
{
    public class HeadphonesRangeLayer
    {
        /// <summary>
        /// Together these bound the polygon: its bottom edge lies on the 120 row, and its width
        /// spans the pixels of 125 through 8000.
        /// </summary>
        private const double maxDb = 120;

        private const double maxFrequency = 8000;

        private const double minFrequency = 125;

        /// <summary>
        /// Alpha 128 of 255 makes the fill about half transparent, so grid lines beneath it stay
        /// visible.
        /// </summary>
        private static readonly Brush leftBrush =
            new SolidColorBrush(Color.FromArgb(128, 170, 140, 248));

        private static readonly Brush rightBrush =
            new SolidColorBrush(Color.FromArgb(128, 247, 101, 49));

        private readonly GridLayer gridLayer;

        private readonly Polygon myPolygon;

        public HeadphonesRangeLayer(Canvas canvas, GridLayer gridLayer)
        {
            this.gridLayer = gridLayer;

            myPolygon = new Polygon();

            myPolygon.Stretch = Stretch.Fill;

            // Inserting at index 0 puts the polygon behind every canvas child added later.
            canvas.Children.Insert(0, myPolygon);
        }

        public Ear AudiogramsLayout { get; set; }

        public Dictionary<uint, double> HeadphonesRange { get; set; }

        public Ear PlaybackEar { get; internal set; }

        public Ear SelectedEar { get; set; }

        public void Draw()
        {
            if (HeadphonesRange != null)
            {
                // Ear.None clears the shape and returns early. For Ear.Both with binaural
                // playback, the selected ear picks the color. Any case that matches none of these
                // keeps the previous Fill.
                switch (AudiogramsLayout)
                {
                    case Ear.Left:
                        myPolygon.Fill = leftBrush;
                        break;
                    case Ear.Right:
                        myPolygon.Fill = rightBrush;
                        break;
                    case Ear.None:
                        myPolygon.Points = null;
                        return;
                    case Ear.Both:
                        if (PlaybackEar == Ear.Binaural)
                        {
                            if (SelectedEar == Ear.Left)
                            {
                                myPolygon.Fill = leftBrush;
                            }
                            else if (SelectedEar == Ear.Right)
                            {
                                myPolygon.Fill = rightBrush;
                            }
                            else if (SelectedEar == Ear.None)
                            {
                                myPolygon.Points = null;
                                return;
                            }
                        }
                        else if (PlaybackEar == Ear.Left)
                        {
                            // In the Both layout without binaural playback, the playback ear alone
                            // picks the color and the selected ear is ignored.
                            myPolygon.Fill = leftBrush;
                        }
                        else if (PlaybackEar == Ear.Right)
                        {
                            myPolygon.Fill = rightBrush;
                        }

                        break;
                }

                PointCollection pc = new PointCollection();

                // The left edge is fixed at the pixel for 125 whatever frequencies the map holds;
                // it becomes both the Canvas Left offset and the start of Width.
                double x = gridLayer.XPosForValue(minFrequency);
                double y;

                // The top of the shape is the highest point on the chart among the levels and 120;
                // x and y become the Canvas offset that Stretch.Fill maps the points into.
                if (HeadphonesRange.ContainsKey((uint)minFrequency))
                {
                    y = gridLayer.YPosForValue(HeadphonesRange[(uint)minFrequency]);
                }
                else
                {
                    y = gridLayer.YPosForValue(maxDb);
                }

                // Vertices follow the dictionary's enumeration order and are not sorted by
                // frequency, so an out-of-order map makes the outline cross itself.
                foreach (var point in HeadphonesRange)
                {
                    double pointY = gridLayer.YPosForValue(point.Value);
                    y = Math.Min(y, pointY);
                    pc.Add(new Point(
                        gridLayer.XPosForValue(point.Key),
                        pointY));
                }

                // The polygon is closed through the bottom-right corner (8000, 120) and then the
                // bottom-left corner (125, 120); Polygon joins the last corner back to the first
                // level point.
                pc.Add(new Point(
                    gridLayer.XPosForValue(maxFrequency),
                    gridLayer.YPosForValue(maxDb)));

                pc.Add(new Point(
                    gridLayer.XPosForValue(minFrequency),
                    gridLayer.YPosForValue(maxDb)));

                Canvas.SetLeft(myPolygon, x);
                Canvas.SetTop(myPolygon, y);
                myPolygon.Points = pc;

                myPolygon.Width = gridLayer.XPosForValue(maxFrequency) - x;
                // With Stretch.Fill the points are scaled into this box, so the shape matches the
                // grid only while (x, y) is its top-left corner.
                myPolygon.Height = gridLayer.YPosForValue(maxDb) - y;
            }
            else
            {
                // Only the points are cleared; Fill keeps its last brush for the next draw.
                myPolygon.Points = null;
            }
        }
    }
}
