/*
 * Caches decoded ImageSource objects by key in front of the current descriptor's Base64 image
 * store. LoadImage returns a cached image, or decodes the image from the descriptor and caches it.
 * SaveImage decodes a stream, caches the bitmap and writes it back to the descriptor as PNG. The
 * class does not subscribe to descriptor changes, so cached entries remain until ClearImage
 * removes them.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ObdeVex.Kiosk.Model;

namespace ObdeVex.Kiosk.Model.Services
{
    public class ImageSourceGallery
    {
        private readonly IAppDescryptorService appDefinitionService;
        public Dictionary<string, ImageSource> imageRepo = new Dictionary<string, ImageSource>();

        public ImageSourceGallery(IAppDescryptorService appDefinitionService
        )
        {
            this.appDefinitionService = appDefinitionService;
        }

        public void ClearImage(string imageKey)
        {
            if (imageRepo.ContainsKey(imageKey))
                imageRepo.Remove(imageKey);
        }

        public BitmapImage GetBitmapFromStream(Stream source)
        {
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.StreamSource = source;
            // With OnLoad, the whole stream is read during EndInit, so the caller may dispose of
            // the stream afterwards. Freeze makes the bitmap read-only and usable from other
            // threads.
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.EndInit();
            bitmap.Freeze();
            return bitmap;
        }

        public ImageSource LoadImage(string key)
        {
            // A cached entry is returned even when the descriptor now holds different data under
            // the same key.
            if (imageRepo.ContainsKey(key)) return imageRepo[key];

            // With no descriptor, or with a key absent from the image data, the result is null
            // rather than an exception.
            if (appDefinitionService.ApplicationDescryptor != null &&
                appDefinitionService.ApplicationDescryptor.ImageDescryptor.ImageData.ContainsKey(
                    key))
            {
                imageRepo.Add(key,
                    appDefinitionService.ApplicationDescryptor.ImageDescryptor.LoadImage(key)
                );
                return imageRepo[key];
            }

            return null;
        }

        public ImageSource SaveImage(Stream source, string key)
        {
            // Without a descriptor, nothing is cached or stored, the stream is never read, and
            // null is returned.
            if (appDefinitionService.ApplicationDescryptor == null)
                return null;

            var bitmapImage = GetBitmapFromStream(source);

            if (imageRepo.ContainsKey(key))
                imageRepo[key] = bitmapImage;
            else
                imageRepo.Add(key, bitmapImage);

            appDefinitionService.ApplicationDescryptor.ImageDescryptor.SaveImage(key,
                bitmapImage);
            return bitmapImage;
        }
    }
}
