/*
 * Renders a WPF element at its current laid-out size into a 96-DPI Pbgra32 bitmap and can encode
 * that bitmap as PNG. GetImage paints the element through a VisualBrush into a DrawingVisual and
 * renders that into a RenderTargetBitmap. SavePng creates or overwrites the target file and
 * returns a FileInfo for it.
 */
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ObdeVex.Common.Tools.WPF
{
    public static class FrameworkElementScreenShotProvider
    {
        public static FileInfo SavePng(FrameworkElement view, string resultFilePath)
        {
            var image = GetImage(view);

            using (var stream = new FileStream(resultFilePath, FileMode.Create))
            {
                SaveAsPng(image, stream);
            }

            return new FileInfo(resultFilePath);
        }

        public static RenderTargetBitmap GetImage(FrameworkElement view)
        {
            // Sizes are truncated to whole pixels, so 100.7 by 50.2 becomes 100 by 50; an element
            // that has not been laid out or is collapsed has zero size and yields null.
            var size = new Size((int)view.ActualWidth, (int)view.ActualHeight);
            if (size.IsEmpty || size.Width <= 0 || size.Height <= 0)
            {
                return null;
            }

            // At 96 DPI, one pixel equals one device-independent unit, so the bitmap matches the
            // element's on-screen size.
            var result = new RenderTargetBitmap((int)size.Width, (int)size.Height, 96, 96, PixelFormats.Pbgra32);

            var drawingVisual = new DrawingVisual();
            using (var drawingContext = drawingVisual.RenderOpen())
            {
                // Drawing through a VisualBrush at the origin captures the element itself, so its
                // offset within its parent does not shift or clip the picture.
                drawingContext.DrawRectangle(new VisualBrush(view), null, new Rect(new Point(), size));
                drawingContext.Close();
            }

            result.Render(drawingVisual);

            return result;
        }

        public static void SaveAsPng(RenderTargetBitmap src, Stream outputStream)
        {
            var pngEncoder = new PngBitmapEncoder
            {
                Frames = { BitmapFrame.Create(src) }
            };

            pngEncoder.Save(outputStream);
        }
    }
}
