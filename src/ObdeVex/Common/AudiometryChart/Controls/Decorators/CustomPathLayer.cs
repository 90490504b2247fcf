/*
 * Places a caller-supplied image on the canvas so that it covers a rectangle given in chart values
 * rather than pixels. Its corners are converted through the grid layer's value-to-position
 * methods. Setting Image swaps the canvas child, and setting SizeRectangle redraws right away.
 * Draw has to be called again whenever the grid's mapping changes.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Controls;

namespace ObdeVex.Common.AudiometryChart.Controls.Decorators
{
    class CustomPathLayer
    {
        readonly GridLayer gridLayer;

        readonly Canvas targetCanvas;

        /// <summary>
        /// Holds chart values, not pixels; System.Drawing.Rectangle keeps them as integers.
        /// </summary>
        System.Drawing.Rectangle sizeRectangle;

        System.Windows.Controls.Image image;

        public CustomPathLayer(Canvas targetCanvas, GridLayer gridLayer)
        {
            this.targetCanvas = targetCanvas;
            this.gridLayer = gridLayer;
        }

        public System.Windows.Controls.Image Image
        {
            get { return this.image; }
            set
            {
                // Skipping an unchanged image avoids removing and re-adding the same child.
                if (!Equals(this.image, value))
                {
                    if (this.image != null)
                    {
                        this.targetCanvas.Children.Remove(this.image);
                    }
                    this.image = value;

                    if (this.image != null)
                    {
                        this.targetCanvas.Children.Add(this.image);
                    }
                }
            }
        }

        public Rectangle SizeRectangle
        {
            get
            {
                return this.sizeRectangle;
            }

            set
            {
                // Only an actual change triggers a redraw. Assigning a new Image does not redraw,
                // so Draw or a SizeRectangle change is needed after it.
                if (this.sizeRectangle != value)
                {
                    this.sizeRectangle = value;
                    this.Draw();
                }
            }
        }

        public bool Visible
        {
            get
            {
                // Visible reports false when there is no image. The setter does nothing without
                // one, so a visibility set before Image is assigned is lost.
                if (this.Image == null)
                {
                    return false;
                }
                return this.Image.Visibility == Visibility.Visible;
            }
            set
            {
                if (this.Image != null)
                    this.Image.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public void Draw()
        {
            if (this.Image == null)
            {
                return;
            }

            // The Y value of the rectangle is mapped to the top edge, and Bottom is Y + Height.
            var left = this.gridLayer.XPosForValue(this.sizeRectangle.X);
            var top = this.gridLayer.YPosForValue(this.sizeRectangle.Y);
            Canvas.SetLeft(this.Image, left);
            Canvas.SetTop(this.Image, top);
            // This shares int.MinValue with the background rectangle. WPF orders equal indexes by
            // their position in Children, so an image added later is drawn above the background.
            Panel.SetZIndex(this.image, int.MinValue);
            this.image.Stretch = System.Windows.Media.Stretch.Fill;

            // The size is the pixel distance between the mapped edges. For example, X = 250 and
            // Width = 500 gives a width equal to the distance between the positions of 250 and
            // 750.
            this.Image.Width = this.gridLayer.XPosForValue(this.sizeRectangle.Right) - left;
            this.Image.Height = this.gridLayer.YPosForValue(this.sizeRectangle.Bottom) - top;
        }
    }
}
