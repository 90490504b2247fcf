/*
 * Binds a questionnaire slide's question, three answers and answer-button alignment to the
 * editor's property grid. The constructor reads each value from the slide once into a private
 * field. From then on each setter is the only path back. When the value changes, it writes the
 * value to the slide under the same key it was read from and then asks the preview updater to
 * redraw that slide. The slide, updater, gallery and theme colours service are also passed to the
 * base class.
 */
using ObdeVex.Kiosk.Model;
using ObdeVex.Kiosk.Model.PropertiesNames;
using ObdeVex.Kiosk.Model.Services;
using ObdeVex.Modules.Common.Attributes;
using ObdeVex.Modules.KioskEditor.Services;

namespace ObdeVex.Modules.KioskEditor.ViewModels.PropertiesViewModels
{
    /// <summary>
    /// Edits the question text, up to three answer texts and the alignment of the answer buttons.
    /// </summary>
    public class QuestionnairePropertiesViewModel : BasePropertiesViewModel
    {
        private readonly PreviewViewModelUpdater previewViewModelUpdater;
        /// <summary>
        /// This is the slide handed to the base constructor, kept here so each setter can write its
        /// value back to it.
        /// </summary>
        private readonly SlideElement slideDescryptor;
        private string answerFirst;
        private QuestionnaireAllignmentOptions allignmentOption;
        private string questionText;
        private string answerSecond;
        private string answerThird;

        /// <summary>
        /// Nothing here checks the arguments. Only the two values the setters need are stored on
        /// this class.
        /// </summary>
        public QuestionnairePropertiesViewModel(SlideElement slideElement, PreviewViewModelUpdater previewViewModelUpdater,
            ImageSourceGallery gallery, DynamicThemeColorsService dynamicThemeColorsService) : base(slideElement,
            previewViewModelUpdater, gallery, dynamicThemeColorsService)
        {
            slideDescryptor = slideElement;
            this.previewViewModelUpdater = previewViewModelUpdater;

            // Each key is read independently; any missing one leaves its field at the out
            // argument's value.
            slideElement.TryGetPropertyValue(QuestionnaireProperties.QuestionText, out questionText);
            // If the slide holds only some answers, each missing one stays at its out value, so a
            // slide with two answers shows the third as unset.
            slideElement.TryGetPropertyValue(QuestionnaireProperties.AnswerFirst, out answerFirst);
            slideElement.TryGetPropertyValue(QuestionnaireProperties.AnswerSecond, out answerSecond);
            slideElement.TryGetPropertyValue(QuestionnaireProperties.AnswerThird, out answerThird);
            slideElement.TryGetPropertyValue(QuestionnaireProperties.AllignmentOption, out allignmentOption);
        }

        [LocalizedDisplayName("Answer_first")]
        public string AnswerFirst
        {
            get => answerFirst;

            set
            {
                // The change is stored on the slide before the preview is told, so the preview
                // reads the new value.
                if (SetProperty(ref answerFirst, value))
                {
                    slideDescryptor.SetPropertyValue(QuestionnaireProperties.AnswerFirst, value);
                    previewViewModelUpdater.OnSlidePropertyChanged(slideDescryptor);
                }
            }
        }

        [LocalizedDisplayName("Response_buttons_alignment")]
        public QuestionnaireAllignmentOptions AllignmentOption
        {
            get => allignmentOption;

            set
            {
                // Alignment is stored as the enum value; the slide handles how it is serialised.
                if (SetProperty(ref allignmentOption, value))
                {
                    slideDescryptor.SetPropertyValue(QuestionnaireProperties.AllignmentOption, value);
                    previewViewModelUpdater.OnSlidePropertyChanged(slideDescryptor);
                }
            }
        }

        [LocalizedDisplayName("Question_text")]
        public string QuestionText
        {
            get => questionText;

            set
            {
                // When SetProperty reports no change, neither the slide nor the preview is
                // touched, so assigning the same text twice causes one redraw at most.
                if (SetProperty(ref questionText, value))
                {
                    slideDescryptor.SetPropertyValue(QuestionnaireProperties.QuestionText, value);
                    previewViewModelUpdater.OnSlidePropertyChanged(slideDescryptor);
                }
            }
        }

        [LocalizedDisplayName("Answer_second")]
        public string AnswerSecond
        {
            get => answerSecond;

            set
            {
                if (SetProperty(ref answerSecond, value))
                {
                    // Each setter must write under the same key the constructor read from. If they
                    // differed, a reopened slide would lose the edit.
                    slideDescryptor.SetPropertyValue(QuestionnaireProperties.AnswerSecond, value);
                    previewViewModelUpdater.OnSlidePropertyChanged(slideDescryptor);
                }
            }
        }

        [LocalizedDisplayName("Answer_third")]
        public string AnswerThird
        {
            get => answerThird;

            set
            {
                // No length or emptiness check is made, so a null or blank answer is stored and
                // previewed as given.
                if (SetProperty(ref answerThird, value))
                {
                    slideDescryptor.SetPropertyValue(QuestionnaireProperties.AnswerThird, value);
                    previewViewModelUpdater.OnSlidePropertyChanged(slideDescryptor);
                }
            }
        }
    }
}
