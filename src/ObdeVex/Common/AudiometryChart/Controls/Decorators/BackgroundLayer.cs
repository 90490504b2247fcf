/*
 * Puts one rectangle behind everything else on a canvas so that its Fill serves as the chart
 * background. The constructor adds the rectangle once, Draw stretches it to the canvas's current
 * size, and Clear takes it off the canvas.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;

namespace ObdeVex.Common.AudiometryChart.Controls.Decorators
{
    public class BackgroundLayer
    {
        readonly Canvas targetCanvas;
        readonly Rectangle gridBackgroundRectangle;

        public BackgroundLayer(Canvas targetCanvas)
        {
            this.targetCanvas = targetCanvas;
            gridBackgroundRectangle = new Rectangle();
            targetCanvas.Children.Add(gridBackgroundRectangle);

            // int.MinValue places the rectangle below every other child, including ones added
            // later with the default index of 0.
            Panel.SetZIndex(gridBackgroundRectangle, int.MinValue);
        }

        public void Draw()
        {
            this.gridBackgroundRectangle.HorizontalAlignment = HorizontalAlignment.Left;
            this.gridBackgroundRectangle.VerticalAlignment = VerticalAlignment.Center;


            // ActualWidth and ActualHeight are 0 until the canvas has been laid out, so Draw has
            // to run again after layout and after each resize.
            this.gridBackgroundRectangle.Width = this.targetCanvas.ActualWidth;
            this.gridBackgroundRectangle.Height = this.targetCanvas.ActualHeight;

            Canvas.SetTop(this.gridBackgroundRectangle, 0);
            Canvas.SetLeft(this.gridBackgroundRectangle, 0);
        }

        public System.Windows.Media.Brush Backgroundfill
        {
            get { return this.gridBackgroundRectangle.Fill; }
            set { this.gridBackgroundRectangle.Fill = value; }
        }

        /// <summary>
        /// Once the rectangle is removed here, Draw still resizes it, but it no longer appears on
        /// the canvas.
        /// </summary>
        internal void Clear()
        {
            this.targetCanvas.Children.Remove(this.gridBackgroundRectangle);
        }
    }
}
