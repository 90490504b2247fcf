/*
 * Draws a gray horizontal line at the chart's value-50 row, running from x value -10 to 120 and
 * extended a few pixels past each end. Under that line it draws a short vertical tick with a gray
 * text label for each tick view model. A wrapper watches the tick collection and calls NewElement,
 * RemovedElement and PropertyChanged, which keep a dictionary from each view model to its canvas
 * elements. Additions and property changes trigger a full Draw, which places everything through
 * the grid layer's value-to-pixel methods. Removals only take the elements off the canvas. The
 * Visible flag shows or hides every element at once, and Draw does nothing while hidden.
 */
using ObdeVex.Common.AudiometryChart.Controls;
using ObdeVex.Common.AudiometryChart.ViewModels;
using ObdeVex.Common.Tools;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ObdeVex.Common.AudiometryChart.Layers
{
    internal class AdditionalTicksLayer
    {
        /// <summary>
        /// Passed to Measure so a label reports its natural, unconstrained size before it is
        /// centred on its tick.
        /// </summary>
        private readonly Size infiniteSize = new Size(Double.PositiveInfinity, Double.PositiveInfinity);

        /// <summary>
        /// Each entry owns two children of targetCanvas, the label and the tick; RemovedElement
        /// must remove both before dropping the entry.
        /// </summary>
        private readonly Dictionary<AdditionalTickViewModel, Tuple<TextBlock, Line>>
            lines = new Dictionary<AdditionalTickViewModel, Tuple<TextBlock, Line>>();

        private readonly Line mainLine = new Line {StrokeThickness = 2};

        private readonly Canvas targetCanvas;
        private GridLayer gridlayer;

        private ObservableCollectionSimplifiedWrapper<AdditionalTickViewModel> observableCollectionSimplifiedWrapper;
        private ObservableCollection<AdditionalTickViewModel> tickLines;

        /// <summary>
        /// Pixel length of each tick below the main line, and also how far below the line each
        /// label's top is placed.
        /// </summary>
        private double tickHeight = 10;

        private bool visible;

        public AdditionalTicksLayer(Canvas targetCanvas, GridLayer gridLayer)
        {
            this.targetCanvas = targetCanvas;
            mainLine.Stroke = Brushes.Gray;
            targetCanvas.Children.Add(mainLine);
            gridlayer = gridLayer;
            Visible = false;
        }

        public ObservableCollection<AdditionalTickViewModel> TickLines
        {
            get => tickLines;

            // The assigned collection goes to the wrapper with the three callbacks; the setter
            // does not store it in tickLines.
            internal set => observableCollectionSimplifiedWrapper =
                ObservableCollectionSimplifiedWrapper<AdditionalTickViewModel>.Create(
                    NewElement,
                    RemovedElement,
                    PropertyChanged).Observe(value, true);
        }

        public bool Visible
        {
            get => visible;
            set
            {
                // Only a real change does anything; it then switches both elements of every tick
                // and the main line together.
                if (visible != value)
                {
                    visible = value;
                    foreach (var line in lines)
                    {
                        line.Value.Item1.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
                        line.Value.Item2.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
                    }

                    mainLine.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        public void Draw()
        {
            if (Visible)
            {
                // Pixels added beyond the two end values, half on each side, so the line overhangs
                // by 17.5 pixels at x values -10 and 120.
                double lineExtensionDistance = 35;
                mainLine.X1 = gridlayer.XPosForValue(-10) - lineExtensionDistance / 2;
                mainLine.Y1 = gridlayer.YPosForValue(50);
                mainLine.X2 = gridlayer.XPosForValue(120) + lineExtensionDistance / 2;
                mainLine.Y2 = gridlayer.YPosForValue(50);
                foreach (var line in lines)
                {
                    // Measure must run before DesiredSize is read. Example: a label 30 pixels wide
                    // on a tick at pixel 200 gets Left 185, which centres it.
                    line.Value.Item1.Measure(infiniteSize);
                    //Placement and size of text
                    Size textBlockSize = line.Value.Item1.DesiredSize;
                    Canvas.SetLeft(line.Value.Item1,
                        gridlayer.XPosForValue(line.Key.Position) - textBlockSize.Width / 2);
                    Canvas.SetTop(line.Value.Item1, gridlayer.YPosForValue(50) + tickHeight);

                    //Placement and length of ticks
                    line.Value.Item2.X1 = gridlayer.XPosForValue(line.Key.Position);
                    line.Value.Item2.Y1 = gridlayer.YPosForValue(50);
                    line.Value.Item2.X2 = gridlayer.XPosForValue(line.Key.Position);
                    line.Value.Item2.Y2 = gridlayer.YPosForValue(50) + tickHeight;
                }
            }
        }

        /// <summary>
        /// The new label and tick take the current Visible state, so ticks added while hidden stay
        /// hidden; Draw then places them.
        /// </summary>
        private void NewElement(INotifyPropertyChanged newItem)
        {
            if (newItem is AdditionalTickViewModel tickLine)
            {
                TextBlock tb = new TextBlock
                {
                    Text = tickLine.Text,
                    Foreground = Brushes.Gray,
                    Visibility = Visible? Visibility.Visible : Visibility.Collapsed
                };

                Line line = new Line
                {
                    Stroke = Brushes.Gray,
                    StrokeThickness = mainLine.StrokeThickness,
                    Visibility = Visible? Visibility.Visible : Visibility.Collapsed
                };

                targetCanvas.Children.Add(tb);
                targetCanvas.Children.Add(line);

                // Dictionary.Add throws if the same view model arrives twice.
                lines.Add(tickLine, new Tuple<TextBlock, Line>(tb, line));

                Draw();
            }
        }

        /// <summary>
        /// Only a "Text" change updates the label. Any other property change still redraws, so a
        /// changed Position moves the tick and label. The indexer throws if the sender has no
        /// entry.
        /// </summary>
        private void PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is AdditionalTickViewModel additionalTick && e.PropertyName == "Text")
            {
                lines[additionalTick].Item1.Text = additionalTick.Text;
            }
            Draw();
        }

        /// <summary>
        /// No redraw follows, because the positions of the remaining ticks do not depend on the
        /// removed one.
        /// </summary>
        private void RemovedElement(INotifyPropertyChanged removedItem)
        {
            if (removedItem is AdditionalTickViewModel tickLine)
            {
                var removedLine = lines[tickLine];
                targetCanvas.Children.Remove(removedLine.Item1);
                targetCanvas.Children.Remove(removedLine.Item2);
                lines.Remove(tickLine);
            }
        }
    }
}
