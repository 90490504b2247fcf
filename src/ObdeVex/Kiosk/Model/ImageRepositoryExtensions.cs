/*
 * Reads and writes the images of an ImagesDescryptor, whose dictionary holds each image as a
 * Base64 string under a key. Loading decodes the string to bytes and, in LoadImage, on to a
 * BitmapSource. Saving encodes to Base64, and SaveImage first encodes the bitmap as PNG. Both save
 * methods overwrite an existing key or add a new one.
 */
using System;
using System.Windows.Media.Imaging;
using ObdeVex.Common.Tools.WPF;

namespace ObdeVex.Kiosk.Model
{
    public static class ImageRepositoryExtensions
    {

        public static BitmapSource LoadImage(
            this ImagesDescryptor imagesDescryptor,
            string imageKey)
        {
            // The dictionary indexer throws KeyNotFoundException for an absent key, and
            // FromBase64String throws FormatException on malformed text;
            // ImageSourceGallery.LoadImage checks the key before calling.
            return ImageUtilities.ConvertByteArrayToBitmapImage(
                Convert.FromBase64String(imagesDescryptor.ImageData[imageKey])
            );
        }
        
        public static byte[] LoadImageData(
            this ImagesDescryptor imagesDescryptor,
            string imageKey)
        {
            return Convert.FromBase64String(imagesDescryptor.ImageData[imageKey]);
        }

        /// <summary>
        /// The stored bytes are PNG whatever format the source bitmap came from.
        /// </summary>
        public static void SaveImage(
            this ImagesDescryptor imagesDescryptor,
            string imageKey,
            BitmapSource data
        )
        {
            var encodedImageData = Convert.ToBase64String(
                ImageUtilities.ConvertBitmapSourceToByteArray(new PngBitmapEncoder(), data)
            );

            if (imagesDescryptor.ImageData.ContainsKey(imageKey))
                imagesDescryptor.ImageData[imageKey] = encodedImageData;
            else
                imagesDescryptor.ImageData.Add(imageKey, encodedImageData);
        }
        
        public static void SaveImageData(
            this ImagesDescryptor imagesDescryptor,
            string imageKey,
            byte[] customLogoAsByteArray
        )
        {
            var encodedImageData = Convert.ToBase64String(
                customLogoAsByteArray
            );

            if (imagesDescryptor.ImageData.ContainsKey(imageKey))
                imagesDescryptor.ImageData[imageKey] = encodedImageData;
            else
                imagesDescryptor.ImageData.Add(imageKey, encodedImageData);
        }

        /// <summary>
        /// Dictionary.Remove returns false for an absent key, so removing a missing image does
        /// nothing.
        /// </summary>
        public static void RemoveImageRecord(this ImagesDescryptor imagesDescryptor,
            string imageKey)
        {
            imagesDescryptor.ImageData.Remove(imageKey);
        }
    }
}
