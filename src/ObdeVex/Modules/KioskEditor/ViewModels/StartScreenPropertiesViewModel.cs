/*
 * Exposes the start screen's main text, button text, logo image and logo height and width to a
 * property grid, with starting values read from a SlideElement. The text and size setters store
 * the new value on the slide and then refresh the shared preview. The size setters also pass the
 * value to a ChangeLogoPreviewSizeNotifier. The logo image is edited through a nested
 * ImageLoaderViewModel that works on the same slide, gallery and updater. The constructor assigns
 * the slide, updater and notifier before it applies the size defaults, because the size setters
 * use all three.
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
    /// Property-grid model for the start screen: texts, logo image and logo size, with size changes
    /// also sent to the logo preview notifier.
    /// </summary>
    public class StartScreenPropertiesViewModel : BasePropertiesViewModel
    {
        private readonly PreviewViewModelUpdater previewViewModelUpdater;
        /// <summary>
        /// Shared with the base class and the nested logo loader; every setter in this class writes
        /// into it.
        /// </summary>
        private readonly SlideElement slideElement;
        private string buttonText;
        /// <summary>
        /// Held for the size setters, which pass each new height or width on after the preview
        /// refresh.
        /// </summary>
        private ChangeLogoPreviewSizeNotifier changeLogoPreviewSizeNotifier;
        /// <summary>
        /// Filled straight from the slide when the value is stored there; otherwise the
        /// MainLogoHeight setter sets it to 300.
        /// </summary>
        private double mainLogoHeight;

        private double mainLogoWidth;
        /// <summary>
        /// Built once in the constructor for the MainLogo key; its image handling writes that key
        /// on the same slide.
        /// </summary>
        private ImageLoaderViewModel mainScreenLogo;
        private string mainScreenText;

        public StartScreenPropertiesViewModel(
            SlideElement slideElement,
            PreviewViewModelUpdater previewViewModelUpdater,
            ImageSourceGallery gallery,
            DynamicThemeColorsService dynamicThemeColorsService,
            ChangeLogoPreviewSizeNotifier changeLogoPreviewSizeNotifier)
            : base(slideElement, previewViewModelUpdater, gallery, dynamicThemeColorsService)
        {
            this.slideElement = slideElement;

            this.slideElement.TryGetPropertyValue(PropertiesNames.StartScreenProperties.MainText,
                out mainScreenText);
            // Button text uses the StartScreenProperties.ButtonText key, the same key that the
            // ButtonText setter writes.
            this.slideElement.TryGetPropertyValue(PropertiesNames.StartScreenProperties.ButtonText, out buttonText);
            this.previewViewModelUpdater = previewViewModelUpdater;
            // The logo loader shares this slide and updater, so image changes refresh the same
            // preview.
            this.mainScreenLogo = new ImageLoaderViewModel(PropertiesNames.StartScreenProperties.MainLogo.ToString(),
                gallery,
                slideElement,
                previewViewModelUpdater);
            this.changeLogoPreviewSizeNotifier = changeLogoPreviewSizeNotifier;
            // A missing height defaults to 300 through the setter, which also writes it into the
            // slide and informs the notifier; a stored value bypasses both.
            if (!slideElement.TryGetPropertyValue(PropertiesNames.StartScreenProperties.MainLogoHeight,
                out mainLogoHeight))
            {
                this.MainLogoHeight = 300;
            }

            // Same default of 300 for the width; a 300 by 300 logo results when neither size is
            // stored.
            if (!slideElement.TryGetPropertyValue(PropertiesNames.StartScreenProperties.MainLogoWidth,
                out mainLogoWidth))
            {
                this.MainLogoWidth = 300;
            }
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
                if (SetProperty(ref buttonText, value))
                {
                    slideElement.SetPropertyValue(PropertiesNames.StartScreenProperties.ButtonText, value);
                    previewViewModelUpdater.OnSlidePropertyChanged(slideElement);
                }
            }
        }

        [LocalizedDisplayName("MainLogoHeightDisplayName")]
        public double MainLogoHeight
        {
            get
            {
                return mainLogoHeight;
            }

            set
            {
                if (SetProperty(ref mainLogoHeight, value))
                {
                    // Stored before the refresh so the updater reads the new height from the
                    // slide.
                    slideElement.SetPropertyValue(PropertiesNames.StartScreenProperties.MainLogoHeight, value);
                    previewViewModelUpdater.OnSlidePropertyChanged(slideElement);
                    // The notifier receives the size only after the slide and preview are updated.
                    changeLogoPreviewSizeNotifier.MainLogoHeight = mainLogoHeight;
                }
            }
        }

        [LocalizedDisplayName("MainLogoWidthDisplayName")]
        public double MainLogoWidth
        {
            get
            {
                return mainLogoWidth;
            }

            set
            {
                // Example: setting 450 writes 450 to the slide's MainLogoWidth, refreshes the
                // preview and sets the notifier's width to 450; setting 450 again changes nothing.
                if (SetProperty(ref mainLogoWidth, value))
                {
                    slideElement.SetPropertyValue(PropertiesNames.StartScreenProperties.MainLogoWidth, value);
                    previewViewModelUpdater.OnSlidePropertyChanged(slideElement);
                    changeLogoPreviewSizeNotifier.MainLogoWidth = mainLogoWidth;
                }
            }
        }

        [LocalizedDisplayName("MainScreenLogoDisplayName")]
        public ImageLoaderViewModel MainScreenLogo
        {
            get
            {
                return mainScreenLogo;
            }

            set
            {
                // Replacing the loader only updates the field through SetProperty; nothing is
                // written to the slide or sent to the preview here.
                SetProperty(ref mainScreenLogo, value);
            }
        }

        [LocalizedDisplayName("MainScreenTextDisplayName")]
        [System.ComponentModel.Editor(typeof(MultilineTextBoxEditor), typeof(MultilineTextBoxEditor))]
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
                    // Stored under the MainText key that the constructor reads into
                    // mainScreenText.
                    slideElement.SetPropertyValue(PropertiesNames.StartScreenProperties.MainText, value);
                    previewViewModelUpdater.OnSlidePropertyChanged(slideElement);
                }
            }
        }
    }
}
