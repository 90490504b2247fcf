/*
 * Property panel for pass and refer slides, adding the main text and the forward-button text to
 * the base header and colour properties. Both texts are read from the slide on construction and,
 * on change, written back to it and pushed to the preview.
 */
using ObdeVex.Kiosk.Model;
using ObdeVex.Kiosk.Model.Services;
using ObdeVex.Modules.Common.Attributes;
using ObdeVex.Modules.KioskEditor.Services;

namespace ObdeVex.Modules.KioskEditor.ViewModels.PropertiesViewModels
{
    public class PassReferPropertiesViewModel : BasePropertiesViewModel
    {
        /// <summary>
        /// This is the same instance as the slide the base class received; it is kept here because
        /// the base fields are private.
        /// </summary>
        private readonly SlideElement slideDescryptor;
        private readonly PreviewViewModelUpdater previewViewModelUpdater;
        private string mainText;
        private string buttonForwardText;

        public PassReferPropertiesViewModel(SlideElement slideElement,
            PreviewViewModelUpdater previewViewModelUpdater,
            ImageSourceGallery gallery, DynamicThemeColorsService dynamicThemeColorsService) : base(slideElement,
            previewViewModelUpdater, gallery, dynamicThemeColorsService)
        {
            slideDescryptor = slideElement;
            this.previewViewModelUpdater = previewViewModelUpdater;

            // As in the base class, the bool results are ignored, so a missing key leaves the text
            // as the out value from the failed lookup.
            slideElement.TryGetPropertyValue(PassReferProperties.MainText, out mainText);
            slideElement.TryGetPropertyValue(PassReferProperties.ButtonForwardText, out buttonForwardText);
        }

        [LocalizedDisplayName("MainTextDisplayName")]
        public string MainText
        {
            get => mainText;

            set
            {
                if (SetProperty(ref mainText, value))
                {
                    // Written before OnSlidePropertyChanged so the preview reads the new text.
                    slideDescryptor.SetPropertyValue(PassReferProperties.MainText, value);
                    previewViewModelUpdater.OnSlidePropertyChanged(slideDescryptor);
                }
            }
        }

        [LocalizedDisplayName("ButtonForwardTextDisplayName")]
        public string ButtonForwardText
        {
            get => buttonForwardText;

            set
            {
                if (SetProperty(ref buttonForwardText, value))
                {
                    slideDescryptor.SetPropertyValue(PassReferProperties.ButtonForwardText, value);
                    previewViewModelUpdater.OnSlidePropertyChanged(slideDescryptor);
                }
            }
        }
    }
}
