/*
 * Lets the property grid edit an audiogram slide's forward-button text: the constructor loads it
 * once from the slide, and a real change is stored locally, written back to the slide, then sent
 * to the preview.
 */
using ObdeVex.Kiosk.Model;
using PropertiesNames = ObdeVex.Kiosk.Model.PropertiesNames;
using ObdeVex.Kiosk.Model.Services;
using ObdeVex.Modules.Common.Attributes;
using ObdeVex.Modules.KioskEditor.Services;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace ObdeVex.Modules.KioskEditor.ViewModels.PropertiesViewModels
{
    // ViewModel for audiogram slide properties
    internal class AudiogramPropertiesViewModel : BasePropertiesViewModel
    {
        /// <summary>
        /// Cached text shown in the grid; if the slide lacks the property, it keeps whatever value
        /// the out call assigns.
        /// </summary>
        private string buttonForwardText;
        private PreviewViewModelUpdater previewViewModelUpdater;
        /// <summary>
        /// The slide passed to the base class, kept so the setter can write edits straight back to
        /// it.
        /// </summary>
        private SlideElement slideElement;

        public AudiogramPropertiesViewModel(SlideElement slideElement, PreviewViewModelUpdater previewViewModelUpdater, ImageSourceGallery gallery, DynamicThemeColorsService dynamicThemeColorsService)
            : base(slideElement, previewViewModelUpdater, gallery, dynamicThemeColorsService)
        {
            this.slideElement = slideElement;
            this.previewViewModelUpdater = previewViewModelUpdater;
            // The value is read with the PictureSlideProperties key but written with the
            // AudiogramProperties key.
            slideElement.TryGetPropertyValue(PropertiesNames.PictureSlideProperties.ButtonForwardText, out buttonForwardText);
        }

        [LocalizedDisplayName("ButtonForwardTextDisplayName")]
        public string ButtonForwardText
        {
            get { return buttonForwardText; }
            set
            {
                // SetProperty returns false for an unchanged value, so setting the same text again
                // skips the slide write and the preview refresh.
                if (SetProperty(ref buttonForwardText, value))
                {
                    slideElement.SetPropertyValue(PropertiesNames.AudiogramProperties.ButtonForwardText, value);
                    // The preview refreshes only after the slide holds the new button text.
                    previewViewModelUpdater.OnSlidePropertyChanged(slideElement);
                }
            }
        }
    }
}
