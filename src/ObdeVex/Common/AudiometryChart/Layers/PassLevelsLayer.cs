/*
 * Draws pass levels in gray, as a polyline through their points when there are two or more, or as
 * a 5-pixel dot when there is one. Each Draw first resets both shapes, so stale output disappears
 * when the levels are hidden, set to null or reduced.
 */
using ObdeVex.Common.AudiometryChart.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ObdeVex.Common.AudiometryChart.Layers
{
    public class PassLevelsLayer
    {
        private static Brush greyBrush = new SolidColorBrush(Colors.Gray);

        private GridLayer gridlayer;

        private Ellipse elipse = new Ellipse {Fill = greyBrush, Stroke = greyBrush};

        private Polyline line = new Polyline {StrokeThickness = 2, Stroke = greyBrush};

        public PassLevelsLayer(Canvas targetCanvas, GridLayer gridLayer)
        {
            gridlayer = gridLayer;
            targetCanvas.Children.Add(elipse);
            targetCanvas.Children.Add(line);
        }

        public bool IsPassLevelsVisible { get; internal set; }
        public Dictionary<ushort, short> PassLevels { get; internal set; }

        public void Draw()
        {
            // The empty collection is attached before being filled, so the polyline shows whatever
            // points are added below, or nothing.
            PointCollection pc = new PointCollection();
            line.Points = pc;
            elipse.Width = 0;
            elipse.Height = 0;
            elipse.Visibility = Visibility.Collapsed;

            if (IsPassLevelsVisible && PassLevels != null)
            {
                if (PassLevels.Count > 1)
                {
                    // Points are joined in dictionary order, and the Select result is materialized
                    // before the loop adds its points.
                    foreach (var passLevel in PassLevels.Select(x =>
                        new Point(
                            gridlayer.XPosForValue(x.Key),
                            gridlayer.YPosForValue(x.Value))).ToArray())
                    {
                        pc.Add(passLevel);
                    }
                }
                else if (PassLevels.Count == 1)
                {
                    elipse.Visibility = Visibility.Visible;
                    elipse.Height = 5;
                    elipse.Width = 5;

                    var passLevel = PassLevels.First();
                    // A Margin offset by half the size centres the dot: a level at pixel (100, 60)
                    // puts its top-left at (97.5, 57.5).
                    elipse.Margin = new Thickness(
                        gridlayer.XPosForValue(passLevel.Key) - (elipse.Height / 2), 
                        gridlayer.YPosForValue(passLevel.Value) - (elipse.Width / 2),
                        0,
                        0);

                }
            }
        }
    }
}
