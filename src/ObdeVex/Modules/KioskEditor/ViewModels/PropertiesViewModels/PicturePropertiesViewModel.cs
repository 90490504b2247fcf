/*
 * Property panel for picture slides, adding forward-button text, main text, picture position, the
 * main picture and its height and width to the base properties. Values are read from the slide
 * element at construction. On a real change, each setter writes the value back under its
 * PictureSlideProperties key and then asks PreviewViewModelUpdater to refresh the preview with
 * that slide.
 */
using ObdeVex.Kiosk.Model;
using ObdeVex.Kiosk.Model.PropertiesNames;
using ObdeVex.Kiosk.Model.Services;
using ObdeVex.Modules.Common.Attributes;
using ObdeVex.Modules.KioskEditor.Services;

namespace ObdeVex.Modules.KioskEditor.ViewModels.PropertiesViewModels
{
    /// <summary>
    /// Internal, so only this assembly can create it directly.
    /// </summary>
    internal class PicturePropertiesViewModel : BasePropertiesViewModel
    {
        /// <summary>
        /// These hold the constructor arguments that were also passed to the base, whose own fields
        /// are private.
        /// </summary>
        private readonly PreviewViewModelUpdater previewViewModelUpdater;
        private readonly SlideElement slideEement;
        private string buttonForwardText;
        private ImageLoaderViewModel mainPicture;
        private double mainPictureHeight;
        private double mainPictureWidth;
        private string mainText;
        private PicturePositionOptions picturePosition;

        public PicturePropertiesViewModel(SlideElement slideElement, PreviewViewModelUpdater previewViewModelUpdater,
            ImageSourceGallery gallery, DynamicThemeColorsService dynamicThemeColorsService) : base(slideElement,
            previewViewModelUpdater, gallery,
            dynamicThemeColorsService)
        {
            slideEement = slideElement;
            this.previewViewModelUpdater = previewViewModelUpdater;

            slideElement.TryGetPropertyValue(PictureSlideProperties.ButtonForwardText, out buttonForwardText);
            slideElement.TryGetPropertyValue(PictureSlideProperties.MainText, out mainText);
            // The position is read into the enum field with the same lookup as the texts, and a
            // missing key leaves the lookup's failure output.
            slideElement.TryGetPropertyValue(PictureSlideProperties.PicturePostitionOption, out picturePosition);

            // The picture loader is built under the MainPicture key with the same slide, gallery
            // and updater.
            mainPicture = new ImageLoaderViewModel(PictureSlideProperties.MainPicture.ToString(), gallery, slideElement,
                previewViewModelUpdater);

            // Missing size keys fall back to 400, but the fallback is not written to the slide;
            // the key appears only once a setter stores a different value.
            if (!slideElement.TryGetPropertyValue(PictureSlideProperties.PictureHeight, out mainPictureHeight))
                mainPictureHeight = 400;

            if (!slideElement.TryGetPropertyValue(PictureSlideProperties.PictureWidth, out mainPictureWidth))
                mainPictureWidth = 400;
        }

        [LocalizedDisplayName("ButtonForwardTextDisplayName")]
        public string ButtonForwardText
        {
            get => buttonForwardText;
            set
            {
                if (SetProperty(ref buttonForwardText, value))
                {
                    slideEement.SetPropertyValue(PictureSlideProperties.ButtonForwardText, value);
                    previewViewModelUpdater.OnSlidePropertyChanged(slideEement);
                }
            }
        }

        [LocalizedDisplayName("Picture")]
        public ImageLoaderViewModel MainPicture
        {
            get => mainPicture;

            set
            {
                if (SetProperty(ref mainPicture, value))
                {
                    // Stores the ImageLoaderViewModel object passed in as the MainPicture property
                    // value.
                    slideEement.SetPropertyValue(PictureSlideProperties.MainPicture, value);
                    previewViewModelUpdater.OnSlidePropertyChanged(slideEement);
                }
            }
        }

        [LocalizedDisplayName("PictureHeight")]
        public double MainPictureHeight
        {
            get => mainPictureHeight;
            set
            {
                // Because of the fallback, setting 400 on a slide that lacks the key is no change:
                // SetProperty returns false and the slide stays without PictureHeight.
                if (SetProperty(ref mainPictureHeight, value))
                {
                    slideEement.SetPropertyValue(PictureSlideProperties.PictureHeight, value);
                    previewViewModelUpdater.OnSlidePropertyChanged(slideEement);
                }
            }
        }

        [LocalizedDisplayName("PictureWidth")]
        public double MainPictureWidth
        {
            get => mainPictureWidth;
            set
            {
                // Width works like height: with the 400 fallback, a new width of 400 writes
                // nothing, while 300 would be stored and refreshed.
                if (SetProperty(ref mainPictureWidth, value))
                {
                    slideEement.SetPropertyValue(PictureSlideProperties.PictureWidth, value);
                    previewViewModelUpdater.OnSlidePropertyChanged(slideEement);
                }
            }
        }

        [LocalizedDisplayName("MainTextDisplayName")]
        public string MainText
        {
            get => mainText;

            set
            {
                if (SetProperty(ref mainText, value))
                {
                    slideEement.SetPropertyValue(PictureSlideProperties.MainText, value);
                    previewViewModelUpdater.OnSlidePropertyChanged(slideEement);
                }
            }
        }

        [LocalizedDisplayName("PicturePositionDisplayName")]
        public PicturePositionOptions PicturePosition
        {
            get => picturePosition;

            set
            {
                if (SetProperty(ref picturePosition, value))
                {
                    // The enum value itself is passed to SetPropertyValue.
                    slideEement.SetPropertyValue(PictureSlideProperties.PicturePostitionOption, value);
                    previewViewModelUpdater.OnSlidePropertyChanged(slideEement);
                }
            }
        }
    }
}
