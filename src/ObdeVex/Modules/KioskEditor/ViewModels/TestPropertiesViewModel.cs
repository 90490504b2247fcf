/*
 * Exposes the text fields of a test slide to a property grid. The constructor copies seven named
 * values out of the slide element into backing fields. When SetProperty reports a real change,
 * each setter writes the new text back to the element under the same key and tells the preview
 * updater that the slide changed, so the preview follows the model. Display names come from
 * localization keys, and MainScreenText is edited in a multiline editor.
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
    // ViewModel for test slide properties
    public class TestPropertiesViewModel : BasePropertiesViewModel
    {
        private string _leftEarText;
        private string _mainScreenText;
        private string _noResponseMessage;
        private string _responseButtonText;
        private string _rightEarText;
        private string _testIncompleteMessage;
        private string _tooMuchNoiseMessage;
        /// <summary>
        /// Kept for the setters, which write to this element and notify this updater after each
        /// change.
        /// </summary>
        private readonly PreviewViewModelUpdater _previewViewModelUpdater;
        private readonly SlideElement _slideDescryptor;

        /// <summary>
        /// The base constructor runs first with the same arguments; only then are these fields set
        /// and the values read.
        /// </summary>
        public TestPropertiesViewModel(SlideElement slideElement, PreviewViewModelUpdater previewViewModelUpdater, ImageSourceGallery gallery, DynamicThemeColorsService dynamicThemeColorsService)
            : base(slideElement, previewViewModelUpdater, gallery, dynamicThemeColorsService)
        {
            _slideDescryptor = slideElement;
            _previewViewModelUpdater = previewViewModelUpdater;

            // Return values are not checked, so a key missing from the element leaves the field as
            // TryGetPropertyValue sets its out argument. Two keys come from PropertiesNames
            // constants and five are literal strings. Each setter below must use the same key as
            // its line here, or an edit would be stored under a name the constructor never reads
            // back.
            slideElement.TryGetPropertyValue(PropertiesNames.TestSlideProperties.ResponseButtonText, out _responseButtonText);
            slideElement.TryGetPropertyValue(PropertiesNames.TestSlideProperties.MainText, out _mainScreenText);
            slideElement.TryGetPropertyValue("LeftEarText", out _leftEarText);
            slideElement.TryGetPropertyValue("RightEarText", out _rightEarText);
            slideElement.TryGetPropertyValue("NoResponseMessage", out _noResponseMessage);
            slideElement.TryGetPropertyValue("TestIncompleteMessage", out _testIncompleteMessage);
            slideElement.TryGetPropertyValue("TooMuchNoiseMessage", out _tooMuchNoiseMessage);
        }

        /// <summary>
        /// A value equal to the current one makes SetProperty return false, so the element is not
        /// written and the preview is not refreshed.
        /// </summary>
        [LocalizedDisplayName("Left_ear_text_display_name")]
        public string LeftEarText
        {
            get { return _leftEarText; }
            set
            {
                if (SetProperty(ref _leftEarText, value))
                {
                    _slideDescryptor.SetPropertyValue("LeftEarText", value);
                    _previewViewModelUpdater.OnSlidePropertyChanged(_slideDescryptor);
                }
            }
        }

        /// <summary>
        /// The Editor attribute tells the property grid to edit this value with
        /// MultilineTextBoxEditor, so the main text can span lines.
        /// </summary>
        [LocalizedDisplayName("MainScreenTextDisplayName")]
        [Editor(typeof(MultilineTextBoxEditor),
            typeof(MultilineTextBoxEditor))]
        public string MainScreenText
        {
            get { return _mainScreenText; }
            set
            {
                if (SetProperty(ref _mainScreenText, value))
                {
                    // Uses the same PropertiesNames constant the constructor reads, keeping load
                    // and save on one key.
                    _slideDescryptor.SetPropertyValue(PropertiesNames.TestSlideProperties.MainText, value);
                    _previewViewModelUpdater.OnSlidePropertyChanged(_slideDescryptor);
                }
            }
        }

        [LocalizedDisplayName("No_response_message_display_name")]
        public string NoResponseMessage
        {
            get { return _noResponseMessage; }
            set
            {
                if (SetProperty(ref _noResponseMessage, value))
                {
                    _slideDescryptor.SetPropertyValue("NoResponseMessage", value);
                    _previewViewModelUpdater.OnSlidePropertyChanged(_slideDescryptor);
                }
            }
        }

        [LocalizedDisplayName("ResponseButtonTextDisplayName")]
        public string ResponseButtonText
        {
            get { return _responseButtonText; }
            set
            {
                if (SetProperty(ref _responseButtonText, value))
                {
                    _slideDescryptor.SetPropertyValue(PropertiesNames.TestSlideProperties.ResponseButtonText, value);
                    _previewViewModelUpdater.OnSlidePropertyChanged(_slideDescryptor);
                }
            }
        }

        [LocalizedDisplayName("Right_ear_text_display_name")]
        public string RightEarText
        {
            get { return _rightEarText; }
            set
            {
                if (SetProperty(ref _rightEarText, value))
                {
                    // The literal key matches the one read in the constructor; renaming only one
                    // of them breaks the round trip.
                    _slideDescryptor.SetPropertyValue("RightEarText", value);
                    _previewViewModelUpdater.OnSlidePropertyChanged(_slideDescryptor);
                }
            }
        }

        [LocalizedDisplayName("Test_incomplete_message_display_name")]
        public string TestIncompleteMessage
        {
            get { return _testIncompleteMessage; }
            set
            {
                if (SetProperty(ref _testIncompleteMessage, value))
                {
                    _slideDescryptor.SetPropertyValue("TestIncompleteMessage", value);
                    _previewViewModelUpdater.OnSlidePropertyChanged(_slideDescryptor);
                }
            }
        }

        [LocalizedDisplayName("Too_much_noise_message_display_name")]
        public string TooMuchNoiseMessage
        {
            get { return _tooMuchNoiseMessage; }
            set
            {
                if (SetProperty(ref _tooMuchNoiseMessage, value))
                {
                    _slideDescryptor.SetPropertyValue("TooMuchNoiseMessage", value);
                    _previewViewModelUpdater.OnSlidePropertyChanged(_slideDescryptor);
                }
            }
        }
    }
}
