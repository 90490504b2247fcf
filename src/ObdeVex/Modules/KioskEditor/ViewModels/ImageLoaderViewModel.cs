/*
 * Edits one image-valued property of a slide element, where the property holds a key into an image
 * gallery rather than the image itself. The constructor settles on a key and shows whatever the
 * gallery has stored under it. Setting ImagePath starts a background task that either clears the
 * gallery entry and the slide property, or reads the file into the gallery under the key and
 * writes the key into the property. Either way the preview updater is told the slide changed.
 * RemoveImage just sets an empty path, so it takes the same clearing route.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media;

using ObdeVex.Kiosk.Model;
using ObdeVex.Kiosk.Model.Services;
using ObdeVex.Modules.KioskEditor.Services;

using Prism.Commands;
using Prism.Mvvm;

namespace ObdeVex.Modules.KioskEditor.ViewModels
{
    public class ImageLoaderViewModel : BindableBase
    {
        private readonly string imageKey;

        private readonly string propertyName;

        private readonly SlideElement slideDescryptor;

        private readonly PreviewViewModelUpdater updater;

        private string imagePath;
        private ImageSource imageSource;


        public ImageLoaderViewModel(string propertyName,
            ImageSourceGallery gallery,
            SlideElement slideDescryptor,
            PreviewViewModelUpdater updater)
        {
            this.propertyName = propertyName;
            // An existing non-empty key is reused, so a replaced image overwrites its old gallery
            // entry. Otherwise a fresh GUID is made, but it reaches the slide property only once
            // an image is saved.
            if (slideDescryptor.TryGetPropertyValue<string>(propertyName, out string? key) && !string.IsNullOrEmpty(key))
            {
                this.imageKey = key;
            }
            else
            {
                this.imageKey = Guid.NewGuid().ToString();
            }

            this.slideDescryptor = slideDescryptor;
            this.updater = updater;
            this.imageSourceGallery = gallery;
            this.ImageSource = gallery.LoadImage(imageKey);
            this.RemoveImage = new DelegateCommand(() => { this.ImagePath = string.Empty; });
        }

        public string ImagePath
        {
            get
            {
                return imagePath;
            }

            set
            {
                // Work runs only when the path actually changes, so assigning the same path twice
                // does not reload the file.
                if (SetProperty(ref imagePath, value))
                {
                    // Clearing and loading run off the calling thread, and ImageSource is assigned
                    // from that task.
                    Task.Factory.StartNew(() =>
                    {
                        if (string.IsNullOrEmpty(value))
                        {
                            ImageSource = null;
                            imageSourceGallery.ClearImage(imageKey);
                            slideDescryptor.SetPropertyValue(propertyName, null);
                            updater.OnSlidePropertyChanged(slideDescryptor);
                        }
                        else
                        {
                            // FileShare.ReadWrite lets the file open even while another process
                            // holds it open for writing.
                            using (FileStream stream = new FileStream(value, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                            {
                                this.ImageSource = imageSourceGallery.SaveImage(stream, imageKey);
                                // The key goes into the slide property only after SaveImage has
                                // returned the stored image.
                                slideDescryptor.SetPropertyValue(propertyName, imageKey);
                                updater.OnSlidePropertyChanged(slideDescryptor);
                            }
                        }
                    });
                }
            }
        }

        public ImageSource ImageSource
        {
            get
            {
                return imageSource;
            }

            set
            {
                SetProperty(ref imageSource, value);
            }
        }

        public ICommand RemoveImage
        {
            get;
        }

        /// <summary>
        /// The gallery is set once in the constructor and shared by loading, saving and clearing
        /// under the same key.
        /// </summary>
        private ImageSourceGallery imageSourceGallery
        {
            get;
        }
    }
}
