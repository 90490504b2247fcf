/*
 * Overlays pictures of everyday sound sources on the audiometry chart, each stretched over a fixed
 * frequency band and level band. The constructor builds the fixed list of entries, puts every
 * image on the target canvas above other layers and hides them. Visible shows or collapses all
 * images together. Draw turns each entry's chart-unit corners into canvas coordinates through the
 * grid layer. Image positions change only when Draw runs, so it has to be called again whenever
 * the grid's mapping changes.
 */
using ObdeVex.Common.AudiometryChart.Controls;
using ObdeVex.Common.AudiometryChart.ViewModels;
using ObdeVex.Common.Tools;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ObdeVex.Common.AudiometryChart.Layers.Decorators
{
    class DecibelScaleLayer
    {
        /// <summary>
        /// Entries are structs, but each holds a reference to its Image, so changes made through a
        /// copied entry still reach the element on the canvas. Only entries present when the
        /// constructor runs become canvas children. Entries added later are sized and toggled but
        /// never placed on the canvas.
        /// </summary>
        public List<DecibelScaleImgDefinition> decibelRects = new List<DecibelScaleImgDefinition>();
        private readonly Size infiniteSize = new Size(Double.PositiveInfinity, Double.PositiveInfinity);
        /// <summary>
        /// Supplies the value-to-pixel mapping that Draw uses for every size and position.
        /// </summary>
        private GridLayer gridLayer;
        private Canvas targetCanvas;
        /// <summary>
        /// Backing field for Visible; it only records the last assigned value.
        /// </summary>
        private bool visible;
        public DecibelScaleLayer(Canvas targetCanvas, GridLayer gridLayer)
        {
            this.targetCanvas = targetCanvas;
            this.gridLayer = gridLayer;
            // TopLeft holds the lower level and BottomRight the higher one, so the image spans
            // downward on the chart. For example, Dog covers 225 to 325 Hz and the levels 58 to
            // 73.
            decibelRects.AddRange(new List<DecibelScaleImgDefinition>
            {
                new DecibelScaleImgDefinition(new Point(225,58), new Point(325, 73), @"pack://application:,,,/ObdeVex;component/src/ObdeVex/Common/AudiometryChart/Resources/decibelScaleImages/Dog.png"),
                new DecibelScaleImgDefinition(new Point(4700,-5), new Point(7500, 13), @"pack://application:,,,/ObdeVex;component/src/ObdeVex/Common/AudiometryChart/Resources/decibelScaleImages/Hummingbird.png"),
                new DecibelScaleImgDefinition(new Point(2520,111), new Point(6140, 122), @"pack://application:,,,/ObdeVex;component/src/ObdeVex/Common/AudiometryChart/Resources/decibelScaleImages/Airplane.png"),
                new DecibelScaleImgDefinition(new Point(740,24), new Point(1400, 42), @"pack://application:,,,/ObdeVex;component/src/ObdeVex/Common/AudiometryChart/Resources/decibelScaleImages/Talking.png"),
                new DecibelScaleImgDefinition(new Point(580,44), new Point(910,64), @"pack://application:,,,/ObdeVex;component/src/ObdeVex/Common/AudiometryChart/Resources/decibelScaleImages/Baby.png"),
                new DecibelScaleImgDefinition(new Point(240,106), new Point(480,124), @"pack://application:,,,/ObdeVex;component/src/ObdeVex/Common/AudiometryChart/Resources/decibelScaleImages/Digger.png"),
                new DecibelScaleImgDefinition(new Point(230,85), new Point(360,105), @"pack://application:,,,/ObdeVex;component/src/ObdeVex/Common/AudiometryChart/Resources/decibelScaleImages/LawnMower.png"),
                new DecibelScaleImgDefinition(new Point(6200,94), new Point(8900,106), @"pack://application:,,,/ObdeVex;component/src/ObdeVex/Common/AudiometryChart/Resources/decibelScaleImages/Motorbike.png"),
                new DecibelScaleImgDefinition(new Point(2500,71), new Point(3600, 82), @"pack://application:,,,/ObdeVex;component/src/ObdeVex/Common/AudiometryChart/Resources/decibelScaleImages/Phone.png"),
                new DecibelScaleImgDefinition(new Point(750,71), new Point(1350,88), @"pack://application:,,,/ObdeVex;component/src/ObdeVex/Common/AudiometryChart/Resources/decibelScaleImages/Piano.png"),
                new DecibelScaleImgDefinition(new Point(130,13), new Point(210,24), @"pack://application:,,,/ObdeVex;component/src/ObdeVex/Common/AudiometryChart/Resources/decibelScaleImages/Tap.png"),
                new DecibelScaleImgDefinition(new Point(2450,47), new Point(3550,65), @"pack://application:,,,/ObdeVex;component/src/ObdeVex/Common/AudiometryChart/Resources/decibelScaleImages/VacuumCleaner.png"),

            });
            // Each image is added to the canvas once, here; nothing in this class removes them.
            foreach(var item in decibelRects)
            {
                targetCanvas.Children.Add(item.Image);
                // Int32.MaxValue keeps the pictures above every other layer on the same canvas.
                Panel.SetZIndex(item.Image, Int32.MaxValue);
            }
            // Hidden at start; the setter has no equality check, so it sets every image's
            // visibility on each assignment.
            Visible = false;
        }
        public bool Visible
        {
            set
            {
                visible = value;
                // Updates every image, not only those that changed, so the images stay in step
                // with the stored flag.
                foreach (var item in decibelRects)
                {
                    item.Image.Visibility = value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                }
                
            }
            get => visible;
        }
        /// <summary>
        /// Positions the images even while they are hidden, so showing them needs no extra Draw
        /// call. Width and height are taken from differences between grid positions, and a negative
        /// difference would make WPF throw.
        /// </summary>
        public void Draw()
        {
            foreach (var item in decibelRects)
            {
                var rectPosLeft = gridLayer.XPosForValue(item.TopLeft.X);
                // For Dog, the left edge is the grid's pixel position of 225 Hz, and the width is
                // the pixel distance from there to 325 Hz.
                var rectWidth = gridLayer.XPosForValue(item.BottomRight.X) - rectPosLeft;

                var rectPosTop =  gridLayer.YPosForValue(item.TopLeft.Y);
                // For Dog, the top sits at level 58 and the height runs to level 73. The height is
                // positive only if the grid places level 73 below level 58 on the canvas.
                var rectHeight = gridLayer.YPosForValue(item.BottomRight.Y) - rectPosTop;

                item.Image.Width = rectWidth;
                item.Image.Height = rectHeight;
                // SetLeft and SetTop take effect because the constructor made each image a child
                // of targetCanvas.
                Canvas.SetLeft(item.Image, rectPosLeft);
                Canvas.SetTop(item.Image, rectPosTop);

            }
            
        }
    }
}
