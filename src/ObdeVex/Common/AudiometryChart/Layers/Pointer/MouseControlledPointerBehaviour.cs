using ObdeVex.Common.AudiometryChart.Controls;
using ObdeVex.Common.AudiometryChart.Controls.Traces;
using ObdeVex.Common.AudiometryChart.ViewModels;
using ObdeVex.Domain;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ObdeVex.Common.AudiometryChart.Layers.Pointer
{
    /// <summary>
    /// A pointer that follows the mouse over the canvas, snapped to the nearest focusable grid lines,
    /// and that the arrow keys move one line at a time. A left click or Enter asks to add a reading at
    /// the pointer; a right click or Delete asks to remove the readings nearest to it. The space bar
    /// is the tone switch: on while held.
    /// </summary>
    public class MouseControlledPointerBehaviour : IPointerBehaviour
    {
        /// <summary>
        /// Readings at most this far from the pointer, in chart values, can be removed.
        /// </summary>
        private const double RemoveRadius = 5;

        private readonly GridLayer gridLayer;
        private readonly Canvas targetCanvas;
        private readonly TraceLayer traceLayer;
        private double editedXValue;
        private double editedYValue;
        private bool isToneSwitchOn;

        public MouseControlledPointerBehaviour(Canvas targetCanvas, GridLayer gridLayer, TraceLayer traceLayer, Point start)
        {
            this.targetCanvas = targetCanvas;
            this.gridLayer = gridLayer;
            this.traceLayer = traceLayer;
            editedXValue = start.X;
            editedYValue = start.Y;

            SubscribeToEvents();
        }

        public event EventHandler<PointEventArgs> AddPointRequest;

        public event EventHandler<PointsVMEventArgs> RemovePointRequest;

        public double EditedXValue
        {
            get => editedXValue;
            set
            {
                if (editedXValue != value)
                {
                    editedXValue = value;
                    XChanged?.Invoke();
                }
            }
        }

        public double EditedYValue
        {
            get => editedYValue;
            set
            {
                if (editedYValue != value)
                {
                    editedYValue = value;
                    YChanged?.Invoke();
                }
            }
        }

        /// <summary>
        /// Highest level per frequency the headphones give; the pointer is not moved above it.
        /// </summary>
        public Dictionary<uint, double> HeadphonesRange { get; set; }

        /// <summary>
        /// Chooses the readings a remove request may take; null takes any.
        /// </summary>
        public Func<INotifyPropertyChanged, bool> RemoveReadingFilter { get; set; }

        /// <summary>
        /// The ear the edits go to: on a chart of both ears, a remove request takes only this ear's
        /// tone readings.
        /// </summary>
        public Ear SelectedEar { get; set; }

        public Action<bool> ToneSwitchChanged { get; set; }

        /// <summary>
        /// While set, the pointer keeps its X value (for example, the frequency of a playing tone).
        /// </summary>
        public bool XAxisLock { get; set; }

        public Action XChanged { get; set; }

        public Action YChanged { get; set; }

        public void SubscribeToEvents()
        {
            targetCanvas.MouseMove += TargetCanvas_MouseMove;
            targetCanvas.MouseLeftButtonDown += TargetCanvas_MouseLeftButtonDown;
            targetCanvas.MouseRightButtonDown += TargetCanvas_MouseRightButtonDown;
            targetCanvas.KeyDown += TargetCanvas_KeyDown;
            targetCanvas.KeyUp += TargetCanvas_KeyUp;
        }

        public void UnsubscribeFromEvents()
        {
            targetCanvas.MouseMove -= TargetCanvas_MouseMove;
            targetCanvas.MouseLeftButtonDown -= TargetCanvas_MouseLeftButtonDown;
            targetCanvas.MouseRightButtonDown -= TargetCanvas_MouseRightButtonDown;
            targetCanvas.KeyDown -= TargetCanvas_KeyDown;
            targetCanvas.KeyUp -= TargetCanvas_KeyUp;
        }

        private bool IsRemovable(INotifyPropertyChanged point)
        {
            if (RemoveReadingFilter != null && !RemoveReadingFilter(point))
            {
                return false;
            }

            bool singleEarSelected = SelectedEar == Ear.Left || SelectedEar == Ear.Right || SelectedEar == Ear.Binaural;
            return !(singleEarSelected && point is ToneReadingViewModel reading && reading.Ear != SelectedEar);
        }

        /// <summary>
        /// Moves the pointer to the given values; the X value stays while locked, and the level is
        /// held at the headphones' highest level for the pointer's frequency.
        /// </summary>
        private void MoveTo(double xValue, double yValue)
        {
            if (!XAxisLock)
            {
                EditedXValue = xValue;
            }

            if (HeadphonesRange != null && HeadphonesRange.TryGetValue((uint)EditedXValue, out double maxLevel) && yValue > maxLevel)
            {
                yValue = maxLevel;
            }

            EditedYValue = yValue;
        }

        /// <summary>
        /// The value of the focusable line next to the current value in the given direction (-1 or
        /// 1); at either end the value stays.
        /// </summary>
        private static double NextLineValue(List<GridLineData> lines, double current, int direction)
        {
            IEnumerable<double> values = lines.Where(l => l.Focusable).Select(l => l.Value);
            List<double> ahead = (direction > 0 ? values.Where(v => v > current) : values.Where(v => v < current)).ToList();
            if (ahead.Count == 0)
            {
                return current;
            }

            return direction > 0 ? ahead.Min() : ahead.Max();
        }

        private void RequestAdd()
        {
            AddPointRequest?.Invoke(this, new PointEventArgs(new Point(EditedXValue, EditedYValue)));
        }

        private void RequestRemove()
        {
            List<INotifyPropertyChanged> closest = traceLayer
                .GetClosestElements(IsRemovable, EditedXValue, EditedYValue, RemoveRadius).ToList();
            if (closest.Count > 0)
            {
                RemovePointRequest?.Invoke(this, new PointsVMEventArgs(closest));
            }
        }

        private void TargetCanvas_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Left:
                    MoveTo(NextLineValue(gridLayer.XLines, EditedXValue, -1), EditedYValue);
                    break;

                case Key.Right:
                    MoveTo(NextLineValue(gridLayer.XLines, EditedXValue, 1), EditedYValue);
                    break;

                // Lines lie in ascending order down the canvas, so up is the previous line.
                case Key.Up:
                    MoveTo(EditedXValue, NextLineValue(gridLayer.YLines, EditedYValue, -1));
                    break;

                case Key.Down:
                    MoveTo(EditedXValue, NextLineValue(gridLayer.YLines, EditedYValue, 1));
                    break;

                case Key.Enter:
                    RequestAdd();
                    break;

                case Key.Delete:
                    RequestRemove();
                    break;

                case Key.Space:
                    if (!isToneSwitchOn)
                    {
                        isToneSwitchOn = true;
                        ToneSwitchChanged?.Invoke(true);
                    }
                    break;

                default:
                    return;
            }

            e.Handled = true;
        }

        private void TargetCanvas_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space && isToneSwitchOn)
            {
                isToneSwitchOn = false;
                ToneSwitchChanged?.Invoke(false);
                e.Handled = true;
            }
        }

        private void TargetCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MoveTo(gridLayer.XValueForMouseHit(e), gridLayer.YValueForMouseHit(e));
            RequestAdd();
        }

        private void TargetCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            MoveTo(gridLayer.XValueForMouseHit(e), gridLayer.YValueForMouseHit(e));
        }

        private void TargetCanvas_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            MoveTo(gridLayer.XValueForMouseHit(e), gridLayer.YValueForMouseHit(e));
            RequestRemove();
        }
    }
}
