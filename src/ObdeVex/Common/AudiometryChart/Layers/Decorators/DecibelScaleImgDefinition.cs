/*
 * Pairs a rectangle, given by its top-left and bottom-right points, with an Image control whose
 * bitmap is loaded from a path that may be relative or absolute.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ObdeVex.Common.AudiometryChart.Layers.Decorators
{
    struct DecibelScaleImgDefinition
    {
        internal DecibelScaleImgDefinition(Point topLeft, Point bottomRight, string imgPath)
        {
            TopLeft = topLeft;
            BottomRight = bottomRight;
            ImgPath = imgPath;
            // The Image is built in the constructor, so a default-initialized struct has a null
            // Image.
            Image = new Image
            {
                Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(imgPath, UriKind.RelativeOrAbsolute)),
            };
        }
        public Point TopLeft;
        public Point BottomRight;
        string ImgPath;
        public Image Image;


    }
}
