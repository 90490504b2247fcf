/*
 * Exposes two end-screen texts to a property grid, with their starting values copied from a
 * SlideElement. Each setter keeps the text in a field, writes it to the slide under its end-screen
 * key, and then asks the shared PreviewViewModelUpdater to refresh the preview for that slide. The
 * slide and updater are also passed to the base class, together with the gallery and the theme
 * colour service.
 */
using ObdeVex.Kiosk.Model;
using PropertiesNames = ObdeVex.Kiosk.Model.PropertiesNames;
using ObdeVex.Kiosk.Model.Services;
using ObdeVex.Modules.Common.Attributes;
using ObdeVex.Modules.KioskEditor.Services;
using ObdeVex.Modules.KioskEditor.ViewModels.PropertiesViewModels;
using ObdeVex.Modules.KioskEditor.Views.CustomPropertyGridEditors;

namespace ObdeVex.Modules.KioskEditor.ViewModels
{
    /// <summary>
    /// Property-grid model for an end screen; each setter writes the slide property and refreshes
    /// the preview.
    /// </summary>
    public class EndScreenPropertiesViewModel : BasePropertiesViewModel
    {
        /// <summary>
        /// Used only in the setters, each time after the slide has been written.
        /// </summary>
        private readonly PreviewViewModelUpdater previewViewModelUpdater;
        /// <summary>
        /// The same slide the base class receives, so the constructor reads and the setter writes
        /// act on one shared object.
        /// </summary>
        private readonly SlideElement slideElement;
        private string buttonText;
        private string mainScreenText;

        public EndScreenPropertiesViewModel(
            SlideElement slideElement,
            PreviewViewModelUpdater previewViewModelUpdater,
            ImageSourceGallery gallery,
            DynamicThemeColorsService dynamicThemeColorsService)
            : base(slideElement, previewViewModelUpdater, gallery, dynamicThemeColorsService)
        {
            this.slideElement = slideElement;
            // Initial values come from the slide; a missing property leaves the field at its
            // default.
            this.slideElement.TryGetPropertyValue(PropertiesNames.EndScreenProperties.MainText,
                out mainScreenText);
            // The button text lives under the FinishButtonText key, which the ButtonText setter
            // writes back to.
            this.slideElement.TryGetPropertyValue(PropertiesNames.EndScreenProperties.FinishButtonText, out buttonText);
            this.previewViewModelUpdater = previewViewModelUpdater;
        }

        [LocalizedDisplayName("ButtonTextDisplayName")]
        public string ButtonText
        {
            get
            {
                return buttonText;
            }

            set
            {
                // Only a real change is written back and pushed to the preview, so re-setting the
                // same text does no work.
                if (SetProperty(ref buttonText, value))
                {
                    // Written before the refresh call so the updater finds the new text already on
                    // the slide.
                    slideElement.SetPropertyValue(PropertiesNames.EndScreenProperties.FinishButtonText, value);
                    previewViewModelUpdater.OnSlidePropertyChanged(slideElement);
                }
            }
        }


        /// <summary>
        /// The attribute asks the grid to edit this text with MultilineTextBoxEditor instead of its
        /// default editor.
        /// </summary>
        [LocalizedDisplayName("MainScreenTextDisplayName")]
        [System.ComponentModel.Editor(typeof(MultilineTextBoxEditor),
            typeof(MultilineTextBoxEditor))]
        public string MainScreenText
        {
            get
            {
                return mainScreenText;
            }

            set
            {
                if (SetProperty(ref mainScreenText, value))
                {
                    // Stored under the MainText key that the constructor reads, so a later
                    // instance on this slide starts with this value.
                    slideElement.SetPropertyValue(PropertiesNames.EndScreenProperties.MainText, value);
                    previewViewModelUpdater.OnSlidePropertyChanged(slideElement);
                }
            }
        }
    }
}
