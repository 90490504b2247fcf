/*
 * Converts images between WPF bitmap objects and encoded byte arrays, and resizes image files with
 * System.Drawing. The Uri, path and BitmapSource overloads re-encode as JPEG, while one overload
 * uses whatever encoder the caller passes. The two byte-to-image methods decode with OnLoad
 * caching, so the source stream can be disposed at once. GetResizedImage scales proportionally and
 * saves in a format chosen from the file extension.
 */
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace ObdeVex.Common.Tools.WPF
{
    public static class ImageUtilities
    {
        #region BitMapImage To Bytes

        public static byte[] ConvertBitmapSourceToByteArray(Uri uri)
        {
            var image = new BitmapImage(uri);
            byte[] data;
            var encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(image));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                data = stream.ToArray();
            }

            return data;
        }

        /// <summary>
        /// Returns null when the source is not a BitmapSource, for example a drawing-based image;
        /// because the given encoder gains a frame and is saved, a fresh encoder is needed for each
        /// call.
        /// </summary>
        public static byte[] ConvertBitmapSourceToByteArray(BitmapEncoder encoder, ImageSource imageSource)
        {
            byte[] result = null;
            BitmapSource image = imageSource as BitmapSource;

            if (image != null)
            {
                encoder.Frames.Add(BitmapFrame.Create(image));

                using (var stream = new MemoryStream())
                {
                    encoder.Save(stream);
                    result = stream.ToArray();
                }
            }

            return result;
        }


        /// <summary>
        /// new Uri(string) needs an absolute path or URI; a relative path throws
        /// UriFormatException.
        /// </summary>
        public static byte[] ConvertBitmapSourceToByteArray(string filepath)
        {
            return ImageUtilities.ConvertBitmapSourceToByteArray(new Uri(filepath));
        }

        public static byte[] ConvertBitmapSourceToByteArray(BitmapSource image)
        {
            byte[] data;
            BitmapEncoder encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(image));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                data = stream.ToArray();
            }

            return data;
        }

        public static BitmapImage ConvertByteArrayToBitmapImage(byte[] bytes)
        {
            var image = new BitmapImage();
            using (var mem = new System.IO.MemoryStream(bytes))
            {
                mem.Seek(0, System.IO.SeekOrigin.Begin);

                image.BeginInit();
                // OnLoad makes EndInit read the whole stream, so the image stays usable after the
                // using block disposes the stream.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = mem;
                image.EndInit();
                // Freezing makes the image read-only and usable from other threads, such as a
                // background loader handing it to the UI thread.
                image.Freeze();
            }

            return image;
        }

        /// <summary>
        /// Same decoding as ConvertByteArrayToBitmapImage but without Freeze, so the result stays
        /// modifiable and tied to the creating thread.
        /// </summary>
        public static BitmapImage ByteArrayToBitmapImage(byte[] source)
        {
            var image = new BitmapImage();
            using (var mem = new MemoryStream(source))
            {
                image.BeginInit();

                image.CacheOption = BitmapCacheOption.OnLoad;

                image.StreamSource = mem;
                image.EndInit();
            }

            return image;
        }
        #endregion

        public static byte[] GetResizedImage(string path, int width, int height)
        {
            byte[] ret;
            using (var bmp = new Bitmap(path))
            {
                var bmpHeight = (double)bmp.Height;
                var bmpWidth = (double)bmp.Width;
                var ratio = 1.0;

                // Width takes precedence: height is used only when width is zero or negative, and
                // when both are, the ratio stays 1 and the size is unchanged. For example, 800 by
                // 600 with width 200 gives ratio 0.25 and 200 by 150, whatever height says.
                if (width > 0)
                {
                    ratio = width / bmpWidth;
                }
                else if (height > 0)
                {
                    ratio = height / bmpHeight;
                }

                using (var memoryStream = new MemoryStream())
                {
                    // Dimensions are truncated: 333 by 500 with width 100 gives ratio about
                    // 0.3003, so 100 by 150 (150.15 truncated).
                    using (var resized = new Bitmap((int)(bmpWidth * ratio), (int)(bmpHeight * ratio)))
                    {
                        resized.SetResolution(72, 72);

                        var gr = Graphics.FromImage(resized);
                        // The white fill shows through any transparent pixels of the source, so
                        // transparency is flattened onto white.
                        gr.Clear(System.Drawing.Color.White);

                        gr.DrawImage(
                            bmp,
                            new System.Drawing.Rectangle(0, 0, (int)(ratio * bmpWidth), (int)(ratio * bmpHeight)),
                            new System.Drawing.Rectangle(0, 0, (int)bmpWidth, (int)bmpHeight),
                            System.Drawing.GraphicsUnit.Pixel);

                        // The output format follows the source file's extension, not the encoded
                        // content.
                        resized.Save(memoryStream, GetImageFormat(path));
                        ret = memoryStream.ToArray();
                    }
                }
            }

            return ret;
        }

        public static ImageFormat GetImageFormat(string path)
        {
            // The extension comparison is case-sensitive, so ".PNG" or ".jpeg" falls through to
            // the JPEG default.
            switch (System.IO.Path.GetExtension(path))
            {
                case ".bmp":
                    return ImageFormat.Bmp;
                case ".gif":
                    return ImageFormat.Gif;
                case ".jpg":
                    return ImageFormat.Jpeg;
                case ".png":
                    return ImageFormat.Png;
            }

            // Default to jpeg
            return ImageFormat.Jpeg;
        }
    }
}
