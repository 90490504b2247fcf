/*
 * Chooses the properties view model for the slide selected in the editor by matching its SlideType
 * string. Each view model receives the slide, the preview updater (so its edits can refresh the
 * preview), the image gallery and the theme colors service. Only the StartScreen one also gets the
 * logo size notifier. Pass and Refer slides share a single properties type.
 */
using ObdeVex.Kiosk.Model.Services;
using ObdeVex.Modules.KioskEditor.ViewModels;
using ObdeVex.Modules.KioskEditor.ViewModels.PropertiesViewModels;
using Prism.Mvvm;
using ObdeVex.Kiosk.Model;

namespace ObdeVex.Modules.KioskEditor.Services
{
    public class SlidePropertiesViewModelFactory
    {
        private ChangeLogoPreviewSizeNotifier changeLogoPreviewSizeNotifier;
        private readonly DynamicThemeColorsService dynamicThemeColorsService;
        private readonly ImageSourceGallery gallery;
        private readonly PreviewViewModelUpdater previewViewModelUpdater;

        public SlidePropertiesViewModelFactory(PreviewViewModelUpdater previewViewModelUpdater,
                                               ImageSourceGallery gallery,
                                               DynamicThemeColorsService dynamicThemeColorsService,
                                               ChangeLogoPreviewSizeNotifier changeLogoPreviewSizeNotifier)
        {
            this.previewViewModelUpdater = previewViewModelUpdater;
            this.gallery = gallery;
            this.dynamicThemeColorsService = dynamicThemeColorsService;
            this.changeLogoPreviewSizeNotifier = changeLogoPreviewSizeNotifier;
        }

        /// <summary>
        /// This builds a new view model on every call and caches nothing, so selecting the same
        /// slide twice gives two separate instances over the same SlideElement. Callers must handle
        /// a null result for types not listed.
        /// </summary>
        internal BindableBase GetProperties(SlideElement selectedSlide)
        {
            // The match is exact and case-sensitive, so a null or unknown SlideType falls to the
            // discard arm and returns null. A null selectedSlide throws before any matching
            // happens.
            return selectedSlide.SlideType switch
            {
                "StartScreen" => new StartScreenPropertiesViewModel(selectedSlide, previewViewModelUpdater, gallery, dynamicThemeColorsService, changeLogoPreviewSizeNotifier),
                "PatientForm" => new PatientFormPropertiesViewModel(selectedSlide, previewViewModelUpdater, gallery, dynamicThemeColorsService),
                "Audiogram" => new AudiogramPropertiesViewModel(selectedSlide, previewViewModelUpdater, gallery, dynamicThemeColorsService),
                "Text" => new TextPropertiesViewModel(selectedSlide, previewViewModelUpdater, gallery, dynamicThemeColorsService),
                "Picture" => new PicturePropertiesViewModel(selectedSlide, previewViewModelUpdater, gallery, dynamicThemeColorsService),
                "Questionnaire" => new QuestionnairePropertiesViewModel(selectedSlide, previewViewModelUpdater, gallery, dynamicThemeColorsService),
                "Pass" or "Refer" => new PassReferPropertiesViewModel(selectedSlide,
                                                                     previewViewModelUpdater,
                                                                     gallery,
                                                                     dynamicThemeColorsService),
                "Test" => new TestPropertiesViewModel(selectedSlide, previewViewModelUpdater, gallery, dynamicThemeColorsService),
                "EndScreen" => new EndScreenPropertiesViewModel(selectedSlide,
                                                                previewViewModelUpdater,
                                                                gallery,
                                                                dynamicThemeColorsService),
                _ => null,
            };
        }
    }
}
