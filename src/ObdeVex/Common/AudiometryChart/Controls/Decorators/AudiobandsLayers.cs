/*
 * Draws five shaded hearing-loss bands on a chart canvas, each a rounded rectangle with a bold
 * label, behind the rest of the canvas content. Band limits are kept in chart values in the rects
 * array and are filled from one of two normative standards by the private Audiobands method. Draw
 * maps those limits to canvas pixels through the GridLayer, so positions on screen only change
 * when Draw runs. The constructor builds the bands, loads the WHO limits, adds both shapes of
 * every band to the canvas and hides them. The Visible and PrintoutMode setters and the
 * constructor each end up calling Draw.
 */
using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.I18nResources.Properties;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ObdeVex.Common.AudiometryChart.Controls.Decorators
{
    /// <summary>
    /// One shaded band in chart values, with its label placed at the bottom-right corner.
    /// </summary>
    struct NormativeRegionDefinition
    {
        /// <summary>
        /// TopLeft and BottomRight are chart values, not pixels; Draw converts both through the
        /// grid every time it runs.
        /// </summary>
        public Point BottomRight;
        public TextBlock TextBlock;
        public Point TopLeft;
        public Rectangle VisualRepresentation;

        /// <summary>
        /// Both points are overwritten later by AudiobandsLayers. The TextBlock and Rectangle made
        /// here are reference objects, so every copy of this struct shares the same shapes on the
        /// canvas.
        /// </summary>
        public NormativeRegionDefinition(Point topLeft, Point bottomRight, Color color, string text)
        {
            this.TopLeft = topLeft;
            this.BottomRight = bottomRight;
            this.TextBlock = new TextBlock {Text = text, Foreground= new SolidColorBrush(Colors.Black)};
            // The increase of 2 is undone in printout mode, which lowers the size by 7 from here.
            this.TextBlock.FontSize += 2;
            this.TextBlock.FontWeight = FontWeights.Bold;
            // A corner radius of 5 rounds the band, and the transparent stroke means no outline is
            // visible.
            this.VisualRepresentation = new Rectangle {Fill = new SolidColorBrush(color), StrokeThickness = 5.0d, RadiusX = 5, RadiusY = 5, Stroke = new SolidColorBrush(Colors.Transparent)};
        }
    }

    class AudiobandsLayers
    {
        readonly bool forceRead;
        /// <summary>
        /// Fixed RGB fills, one per band, handed to the struct in band order by the constructor.
        /// </summary>
        private readonly Color mildHearingColor = Color.FromRgb(250, 247, 228);
        private readonly Color moderateHearingColor = Color.FromRgb(244, 232, 199);
        private readonly Color normalHearingColor = Color.FromRgb(217, 230, 213);
        private readonly Color proFoundHearingColor = Color.FromRgb(229, 164, 160);
        private readonly Color severelHearingColor = Color.FromRgb(233, 186, 166);

        readonly Canvas targetCanvas;
        /// <summary>
        /// Null until the first Audiobands call; compared with the requested standard so that
        /// repeated requests can be skipped.
        /// </summary>
        Audiobands? currentLayer;
        GridLayer gridLayer;
        /// <summary>
        /// Measuring against an unbounded size yields the label's natural width and height, which
        /// Draw uses to place it.
        /// </summary>
        Size infiniteSize = new Size(double.PositiveInfinity, double.PositiveInfinity);
        bool printoutMode;
        bool visible;

        /// <summary>
        /// Bands in order: normal, mild, moderate, severe, profound.
        /// </summary>
        public NormativeRegionDefinition[] rects = new NormativeRegionDefinition[5];

        public AudiobandsLayers(Canvas targetCanvas, GridLayer gridLayer)
        {     
            this.targetCanvas = targetCanvas;
            this.gridLayer = gridLayer;

            // All five bands start with zero points. The Audiobands call below has to come after
            // these lines because it writes into rects[0] to rects[4].
            rects[0] = new NormativeRegionDefinition(new Point(0, 0), new Point(0, 0), this.normalHearingColor, I18nResources.Properties.Resources.Normal_hearing);
            rects[1] = new NormativeRegionDefinition(new Point(0, 0), new Point(0, 0), this.mildHearingColor, I18nResources.Properties.Resources.Mild_hearing);
            rects[2] = new NormativeRegionDefinition(new Point(0, 0), new Point(0, 0), this.moderateHearingColor, I18nResources.Properties.Resources.Moderate_hearing);
            rects[3] = new NormativeRegionDefinition(new Point(0, 0), new Point(0, 0), this.severelHearingColor, I18nResources.Properties.Resources.Severe_hearing);
            rects[4] = new NormativeRegionDefinition(new Point(0, 0), new Point(0, 0), this.proFoundHearingColor, I18nResources.Properties.Resources.Profound_hearing);

            // Forces a first read so the bands get WHO limits even though no layer is set yet.
            Audiobands whoAudibands = Model.Audiobands.WhoNormativesLayer;
            this.Audiobands(whoAudibands, true);

            foreach (var item in rects)
            {
                this.targetCanvas.Children.Add(item.VisualRepresentation);
                this.targetCanvas.Children.Add(item.TextBlock);
                // Only the rectangle goes to the lowest z-index, so bands sit behind other canvas
                // content while their labels keep the default order.
                Panel.SetZIndex(item.VisualRepresentation, int.MinValue);
            }
            // Collapses the bands and also runs Draw, so gridLayer must already be assigned by
            // this point.
            this.Visible = false;
        }

        public bool PrintoutMode
        {
            get { return this.printoutMode; }
            set
            {
                // Setting the same value again does nothing, which keeps the 7-point font change
                // from being applied twice in a row.
                if (this.printoutMode != value)
                {
                    this.printoutMode = value;

                    foreach (var item in rects)
                    {
                        // Toggling on lowers the size by 7 and toggling off raises it by 7,
                        // so each round trip restores the original size.
                        item.TextBlock.FontSize = value ? item.TextBlock.FontSize - 7 : item.TextBlock.FontSize + 7;
                    }
                    // The redraw follows the font change because label placement depends on the
                    // measured text size.
                    this.Draw();
                }
            }
        }

        public bool Visible
        {
            get
            {
                return this.visible;
            }
            set
            {
                this.visible = value;

                foreach (var item in rects)
                {
                    item.VisualRepresentation.Visibility = value ? Visibility.Visible : System.Windows.Visibility.Collapsed;
                    item.TextBlock.Visibility = value ? Visibility.Visible : System.Windows.Visibility.Collapsed;
                    // Runs once per band, so one visibility change redraws five times.
                    this.Draw();

                }
            }
        }

        /// <summary>
        /// Updates only the limits stored in rects and does not redraw, so the bands on the canvas
        /// keep their old place until Draw runs.
        /// </summary>
        public void ChangeAudiobands(Audiobands normativesLayers)
        {
            // forceRead is never assigned and stays false, so choosing the current standard again
            // changes nothing.
            this.Audiobands(normativesLayers, forceRead);
        }

        /// <summary>
        /// Recomputes every band from chart values to pixels on each call; new limits or a new grid
        /// scale appear only after it runs.
        /// </summary>
        public void Draw()
        {
            foreach (var item in rects)
            {
                // Widths and heights are differences of mapped positions; a grid with a reversed
                // axis makes them negative.
                double x1 = this.gridLayer.XPosForValue(item.TopLeft.X);
                double x2 = this.gridLayer.XPosForValue(item.BottomRight.X) - x1 ;
                double y1 = this.gridLayer.YPosForValue(item.TopLeft.Y);
                double y2 = this.gridLayer.YPosForValue(item.BottomRight.Y) - y1;

                item.VisualRepresentation.Width = x2;
                item.VisualRepresentation.Height = y2;

                Canvas.SetTop(item.VisualRepresentation, y1);
                Canvas.SetLeft(item.VisualRepresentation, x1);

                item.TextBlock.Measure(infiniteSize);
                Size textSize = item.TextBlock.DesiredSize;

                // The label is kept 5 pixels inside the band's bottom-right corner.
                Canvas.SetLeft(item.TextBlock, this.gridLayer.XPosForValue(item.BottomRight.X) - textSize.Width - 5);
                // For a bottom-right corner that maps to (500, 300) and a label measuring 80 by
                // 20, the label's top-left lands at (415, 275).
                Canvas.SetTop(item.TextBlock, this.gridLayer.YPosForValue(item.BottomRight.Y) - textSize.Height - 5);
            }
        }

        private void Audiobands(Audiobands normativesLayers, bool forceRead)
        {
            // A null currentLayer never equals a requested standard, so the first call always gets
            // through.
            if ((normativesLayers) != currentLayer || forceRead)
            {
                currentLayer = normativesLayers;

                // A value other than the two cases below still updates currentLayer but leaves the
                // previous limits in rects.
                switch (currentLayer)
                {
                    case Model.Audiobands.BsaNormativesLayer:
                        // Bands run from 125 to 8000 on X; on Y each band ends where the next one
                        // starts, from -10 down to 120.
                        this.rects[0].TopLeft = new Point(125, -10);//Normal
                        this.rects[1].TopLeft = new Point(125, 20);//Mild
                        this.rects[2].TopLeft = new Point(125, 40);//Moderate
                        this.rects[3].TopLeft = new Point(125, 70);//Severe
                        this.rects[4].TopLeft = new Point(125, 95);//Profound
                        this.rects[0].BottomRight = new Point(8000, 20);
                        this.rects[1].BottomRight = new Point(8000, 40);
                        this.rects[2].BottomRight = new Point(8000, 70);
                        this.rects[3].BottomRight = new Point(8000, 95);
                        this.rects[4].BottomRight = new Point(8000, 120);
                        break;
                    case Model.Audiobands.WhoNormativesLayer:
                        // WHO limits start at -10 and end at 25 for normal, 40 for mild, 60 for
                        // moderate, 80 for severe and 120 for profound.
                        this.rects[0].TopLeft = new Point(125, -10);
                        this.rects[1].TopLeft = new Point(125, 25);
                        this.rects[2].TopLeft = new Point(125, 40);
                        this.rects[3].TopLeft = new Point(125, 60);
                        this.rects[4].TopLeft = new Point(125, 80);
                        this.rects[0].BottomRight = new Point(8000, 25);
                        this.rects[1].BottomRight = new Point(8000, 40);
                        this.rects[2].BottomRight = new Point(8000, 60);
                        this.rects[3].BottomRight = new Point(8000, 80);
                        this.rects[4].BottomRight = new Point(8000, 120);
                        break;
                }
            }
        }
    }
}
