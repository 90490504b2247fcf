/*
 * Serves the properties shared by slide property panels, which subclasses extend with
 * slide-specific ones. Header texts are read from the slide element at construction and, when
 * changed, written back to it, followed by a preview refresh through PreviewViewModelUpdater. The
 * six theme colours are instead read from and written to DynamicThemeColorsService, and their
 * setters neither touch the slide element nor call the preview updater. Every setter relies on
 * BindableBase.SetProperty, so its side effects run only on a real change.
 */
using System;
using System.Windows.Media;
using ObdeVex.Kiosk.Model;
using ObdeVex.Kiosk.Model.PropertiesNames;
using ObdeVex.Kiosk.Model.Services;
using ObdeVex.Modules.Common.Attributes;
using ObdeVex.Modules.KioskEditor.Services;
using Prism.Mvvm;

namespace ObdeVex.Modules.KioskEditor.ViewModels.PropertiesViewModels
{
    public class BasePropertiesViewModel : BindableBase
    {
        private Color bodyColor;

        /// <summary>
        /// Owns the colour reads and writes; the six colour fields here are copies taken from it in
        /// the constructor.
        /// </summary>
        private DynamicThemeColorsService dynamicThemeColorsService;
        private string headerLeftText;
        private ImageLoaderViewModel headerLogo;
        private string headerMiddleText;
        private Color paperColor;
        private PreviewViewModelUpdater previewViewModelUpdater;
        private Color primaryColor;
        private Color primaryTextColor;
        private Color secondaryColor;
        private Color secondaryTextColor;
        private SlideElement slideElement;

        public BasePropertiesViewModel(SlideElement slideElement,
            PreviewViewModelUpdater previewViewModelUpdater,
            ImageSourceGallery gallery, DynamicThemeColorsService dynamicThemeColorsService)
        {
            // The header logo loader is built from the same slide, gallery and updater under the
            // HeaderLogo key.
            headerLogo = new ImageLoaderViewModel(BaseSlideProperties.HeaderLogo.ToString(), gallery, slideElement,
                previewViewModelUpdater);
            // Fails with ArgumentNullException before any colour is read.
            this.dynamicThemeColorsService = dynamicThemeColorsService ??
                                             throw new ArgumentNullException(nameof(dynamicThemeColorsService));
            this.slideElement = slideElement;
            this.previewViewModelUpdater = previewViewModelUpdater;

            // These are snapshot values: a colour changed later in the service by other code is
            // not reflected in these fields or raised as PropertyChanged.
            primaryColor = dynamicThemeColorsService.GetPrimaryColor();
            primaryTextColor = dynamicThemeColorsService.GetPrimaryTextColor();
            secondaryColor = dynamicThemeColorsService.GetSecondaryColor();
            secondaryTextColor = dynamicThemeColorsService.GetSecondaryTextColor();
            paperColor = dynamicThemeColorsService.GetPaperColor();
            bodyColor = dynamicThemeColorsService.GetBodyColor();

            // The return values are ignored, so a missing key leaves whatever TryGetPropertyValue
            // outputs on failure.
            slideElement.TryGetPropertyValue(BaseSlideProperties.HeaderLeftText, out headerLeftText);
            slideElement.TryGetPropertyValue(BaseSlideProperties.HeaderMiddleText, out headerMiddleText);
        }

        [LocalizedDisplayName("BodyColorDisplayName")]
        public Color BodyColor
        {
            get => bodyColor;
            set
            {
                // SetProperty raises PropertyChanged and returns true only when the colour
                // differs, so the service is written once per real change.
                if (SetProperty(ref bodyColor, value))
                    dynamicThemeColorsService.SetBodyColor(value);
            }
        }

        [LocalizedDisplayName("HeaderLeftTextDisplayName")]
        public string HeaderLeftText
        {
            get => headerLeftText;

            set
            {
                if (SetProperty(ref headerLeftText, value))
                {
                    // The slide is updated before the preview is told, so the refresh sees the new
                    // text.
                    slideElement.SetPropertyValue(BaseSlideProperties.HeaderLeftText, value);
                    previewViewModelUpdater.OnSlidePropertyChanged(slideElement);
                }
            }
        }

        [LocalizedDisplayName("HeaderLogoDisplayName")]
        public ImageLoaderViewModel HeaderLogo
        {
            get => headerLogo;

            // Replacing the loader only swaps the field and raises PropertyChanged; nothing is
            // written to the slide or sent to the preview.
            set => SetProperty(ref headerLogo, value);
        }

        [LocalizedDisplayName("HeaderMiddleTextDisplayName")]
        public string HeaderMiddleText
        {
            get => headerMiddleText;

            set
            {
                if (SetProperty(ref headerMiddleText, value))
                {
                    slideElement.SetPropertyValue(BaseSlideProperties.HeaderMiddleText, value);
                    previewViewModelUpdater.OnSlidePropertyChanged(slideElement);
                }
            }
        }

        [LocalizedDisplayName("PaperColorDisplayName")]
        public Color PaperColor
        {
            get => paperColor;
            set
            {
                // Paper, primary and the other colours follow the BodyColor pattern: the service
                // is written and the slide element is not.
                if (SetProperty(ref paperColor, value))
                    dynamicThemeColorsService.SetPaperColor(value);
            }
        }

        [LocalizedDisplayName("PrimaryColorDisplayName")]
        public Color PrimaryColor
        {
            get => primaryColor;
            set
            {
                if (SetProperty(ref primaryColor, value))
                    dynamicThemeColorsService.SetPrimaryColor(value);
            }
        }

        [LocalizedDisplayName("PrimaryTextColorDisplayName")]
        public Color PrimaryTextColor
        {
            get => primaryTextColor;
            set
            {
                if (SetProperty(ref primaryTextColor, value))
                    dynamicThemeColorsService.SetPrimaryTextColor(value);
            }
        }

        [LocalizedDisplayName("SecondaryColorDisplayName")]
        public Color SecondaryColor
        {
            get => secondaryColor;
            set
            {
                if (SetProperty(ref secondaryColor, value))
                    dynamicThemeColorsService.SetSecondaryColor(value);
            }
        }

        [LocalizedDisplayName("SecondaryTextColorDisplayName")]
        public Color SecondaryTextColor
        {
            get => secondaryTextColor;
            set
            {
                if (SetProperty(ref secondaryTextColor, value))
                    dynamicThemeColorsService.SetSecondaryTextColor(value);
            }
        }
    }
}
