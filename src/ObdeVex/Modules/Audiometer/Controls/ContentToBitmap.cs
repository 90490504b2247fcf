/*
 * Renders a chosen FrameworkElement into a bitmap and shows it through DrawingImage. Setting
 * ContentElement moves a SizeChanged subscription from the old element to the new one. Resizing
 * the content redraws at DrawingImage's current render size, and resizing this control redraws at
 * its new size. Each redraw lays the element out at that size before capturing it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Graphics = System.Drawing.Graphics;

namespace ObdeVex.Modules.Audiometer.Controls
{
    /// <summary>
    ///     Interaction logic for ContentToBitmap.xaml
    /// </summary>
    public partial class ContentToBitmap : UserControl
    {
        /// <summary>
        /// The callback detaches the handler from the previous element before attaching it to the
        /// new one, so a replaced element stops triggering redraws. A null value on either side is
        /// skipped.
        /// </summary>
        public static readonly DependencyProperty ContentElementProperty = DependencyProperty.Register(
            "ContentElement",
            typeof(FrameworkElement),
            typeof(ContentToBitmap),
            new PropertyMetadata((tagetControl, b) =>
            {
                (tagetControl as ContentToBitmap).InvalidateVisual();
                var oldElement = b.OldValue as FrameworkElement;
                if (oldElement != null)
                    oldElement.SizeChanged -= (tagetControl as ContentToBitmap).ContentToBitmap_SizeChanged;
                var newElement = b.NewValue as FrameworkElement;
                if (newElement != null)
                    newElement.SizeChanged += (tagetControl as ContentToBitmap).ContentToBitmap_SizeChanged;
            }));

        public ContentToBitmap()
        {
            InitializeComponent();
        }

        private void ContentToBitmap_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            DrawImage(DrawingImage.RenderSize);
        }

        public FrameworkElement ContentElement
        {
            get => (FrameworkElement)GetValue(ContentElementProperty);
            set => SetValue(ContentElementProperty, value);
        }

        private void UserControl_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            Console.WriteLine("Start ContentGridSizeChanged");
            DrawImage(e.NewSize);
            Console.WriteLine("End ContentGridSizeChanged");
        }

        private void DrawImage(Size newSize)
        {
            // With no content set, the image keeps its previous source.
            if (ContentElement == null)
                return;

            Matrix m_toDevice;
            var m_dpiDrawing = 0d;
            var m_dpiScreen = 0d;

            // A temporary window source supplies the device transform and the GDI DPI values, and
            // is disposed once they are read.
            using (var source = new HwndSource(new HwndSourceParameters()))
            {
                m_toDevice = source.CompositionTarget.TransformToDevice;
                using (var m_graphics = Graphics.FromHwnd(source.Handle))
                {
                    m_dpiDrawing = m_graphics.DpiX;
                    m_dpiScreen = m_graphics.DpiY;
                }
            }

            // Converts logical units to pixels. At a 1.5 scale, 200x100 becomes 300x150, and the
            // int casts below drop any fraction.
            var newSizeDecive = (Size)m_toDevice.Transform(new Vector(newSize.Width, newSize.Height));

            // Lays the element out at the target size so the captured bitmap matches it, whatever
            // its current layout.
            ContentElement.Measure(newSize);
            ContentElement.Arrange(new Rect(newSize));
            ContentElement.InvalidateVisual();

            var bitmap = new RenderTargetBitmap((int)newSizeDecive.Width, (int)newSizeDecive.Height, m_dpiDrawing, m_dpiScreen, PixelFormats.Pbgra32);
            bitmap.Render(ContentElement);
            DrawingImage.Source = bitmap;
        }
    }
}
