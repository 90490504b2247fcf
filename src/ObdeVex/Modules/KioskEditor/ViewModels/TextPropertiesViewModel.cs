/*
 * Exposes a text slide's forward-button caption and main text to a property grid. The constructor
 * loads both values from the slide element under PropertiesNames.TextSlideProperties keys. When a
 * value really changes, each setter stores it back under the same key and notifies the preview
 * updater so the preview follows the edit.
 */
using ObdeVex.Kiosk.Model;
using PropertiesNames = ObdeVex.Kiosk.Model.PropertiesNames;
using ObdeVex.Kiosk.Model.Services;
using ObdeVex.Modules.Common.Attributes;
using ObdeVex.Modules.KioskEditor.Services;
using ObdeVex.Modules.KioskEditor.ViewModels.PropertiesViewModels;
using ObdeVex.Modules.KioskEditor.Views.CustomPropertyGridEditors;
using System.ComponentModel;

namespace ObdeVex.Modules.KioskEditor.ViewModels
{
    // ViewModel for text slide properties
    internal class TextPropertiesViewModel : BasePropertiesViewModel
    {
        private string _buttonForwardText;
        private string _mainText;
        private readonly PreviewViewModelUpdater _previewViewModelUpdater;
        private readonly SlideElement _slideDescryptor;

        /// <summary>
        /// The base constructor receives the same element and services first. The lookup results
        /// are not checked, so a missing key leaves the field as TryGetPropertyValue sets its out
        /// argument.
        /// </summary>
        public TextPropertiesViewModel(SlideElement slideElement, PreviewViewModelUpdater previewViewModelUpdater, ImageSourceGallery gallery, DynamicThemeColorsService dynamicThemeColorsService)
            : base(slideElement, previewViewModelUpdater, gallery, dynamicThemeColorsService)
        {
            _slideDescryptor = slideElement;
            _previewViewModelUpdater = previewViewModelUpdater;

            slideElement.TryGetPropertyValue(PropertiesNames.TextSlideProperties.ButtonForwardText, out _buttonForwardText);
            slideElement.TryGetPropertyValue(PropertiesNames.TextSlideProperties.MainText, out _mainText);
        }

        [LocalizedDisplayName("ButtonForwardTextDisplayName")]
        public string ButtonForwardText
        {
            get { return _buttonForwardText; }
            set
            {
                // An equal value stops here, so neither the element nor the preview is touched.
                if (SetProperty(ref _buttonForwardText, value))
                {
                    _slideDescryptor.SetPropertyValue(PropertiesNames.TextSlideProperties.ButtonForwardText, value);
                    _previewViewModelUpdater.OnSlidePropertyChanged(_slideDescryptor);
                }
            }
        }

        /// <summary>
        /// The property grid edits MainText through MultilineTextBoxEditor, and the value is saved
        /// under the key the constructor reads.
        /// </summary>
        [LocalizedDisplayName("MainTextDisplayName")]
        [Editor(typeof(MultilineTextBoxEditor),
            typeof(MultilineTextBoxEditor))]
        public string MainText
        {
            get { return _mainText; }
            set
            {
                if (SetProperty(ref _mainText, value))
                {
                    _slideDescryptor.SetPropertyValue(PropertiesNames.TextSlideProperties.MainText, value);
                    _previewViewModelUpdater.OnSlidePropertyChanged(_slideDescryptor);
                }
            }
        }
    }
}
