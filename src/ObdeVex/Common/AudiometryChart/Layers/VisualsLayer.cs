/*
 * Keeps one entry per placed element, holding the element, its view model and the two properties
 * that give its X and Y values. Adding an entry puts the element on the canvas, listens to the
 * view model if it raises change notifications, and redraws everything. Any such change later
 * redraws every entry, not just the one that changed. The grid layer turns a value pair into a
 * canvas point, and removal drops all entries of a view model at once.
 */
using ObdeVex.Common.AudiometryChart.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace ObdeVex.Common.AudiometryChart.Layers
{
    /// <summary>
    /// Places elements (legends, markers) at chart values read from their view models, and moves
    /// them when those values change. An element's alignment says which of its sides or its centre
    /// lies on the point: Left puts its left side there, Bottom its bottom side.
    /// </summary>
    internal class VisualsLayer
    {
        /// <summary>
        /// Measuring against unbounded space gives each element its natural size, which the
        /// alignment offsets need.
        /// </summary>
        private readonly Size infiniteSize = new Size(double.PositiveInfinity, double.PositiveInfinity);
        private readonly GridLayer gridLayer;
        private readonly Canvas targetCanvas;
        private readonly List<VisualEntry> visuals = new List<VisualEntry>();

        public VisualsLayer(Canvas targetCanvas, GridLayer gridLayer)
        {
            this.targetCanvas = targetCanvas;
            this.gridLayer = gridLayer;
        }

        public void AddVisual(PropertyInfo xProp, PropertyInfo yProp, object viewModel, FrameworkElement element)
        {
            visuals.Add(new VisualEntry { XProp = xProp, YProp = yProp, ViewModel = viewModel, Element = element });
            targetCanvas.Children.Add(element);
            if (viewModel is INotifyPropertyChanged notifying)
            {
                notifying.PropertyChanged += ViewModel_PropertyChanged;
            }

            Draw();
        }

        /// <summary>
        /// An element whose X or Y value is null keeps its place.
        /// </summary>
        public void Draw()
        {
            foreach (VisualEntry visual in visuals)
            {
                object x = visual.XProp.GetValue(visual.ViewModel);
                object y = visual.YProp.GetValue(visual.ViewModel);
                if (x == null || y == null)
                {
                    continue;
                }

                Point position = gridLayer.PosForValue(Convert.ToDouble(x), Convert.ToDouble(y));
                FrameworkElement element = visual.Element;
                element.Measure(infiniteSize);
                Size size = element.DesiredSize;

                // With the point at X 100 and a width of 40, Left gives 100, Right gives 60, and
                // Center or Stretch give 80; the top edge follows the same rule with the height.
                double left = element.HorizontalAlignment == HorizontalAlignment.Left ? position.X
                    : element.HorizontalAlignment == HorizontalAlignment.Right ? position.X - size.Width
                    : position.X - size.Width / 2;
                double top = element.VerticalAlignment == VerticalAlignment.Top ? position.Y
                    : element.VerticalAlignment == VerticalAlignment.Bottom ? position.Y - size.Height
                    : position.Y - size.Height / 2;

                Canvas.SetLeft(element, left);
                Canvas.SetTop(element, top);
            }
        }

        public void RemoveVisual(object viewModel)
        {
            foreach (VisualEntry visual in visuals.FindAll(v => Equals(v.ViewModel, viewModel)))
            {
                targetCanvas.Children.Remove(visual.Element);
                // A view model added twice was subscribed twice, so unsubscribing once per entry
                // removes both handlers.
                if (viewModel is INotifyPropertyChanged notifying)
                {
                    notifying.PropertyChanged -= ViewModel_PropertyChanged;
                }
            }

            visuals.RemoveAll(v => Equals(v.ViewModel, viewModel));
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Draw();
        }

        private class VisualEntry
        {
            public FrameworkElement Element;
            public object ViewModel;
            public PropertyInfo XProp;
            public PropertyInfo YProp;
        }
    }
}
