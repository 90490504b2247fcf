/*
 * Builds a new, pre-filled slide descriptor for the kiosk editor from the view model type the user
 * picked. CreateSlideElement first lets SetBaseSlideProperties write the header entries, then
 * picks one branch by exact type and adds that slide kind's keys with default values. The only
 * thing read from an existing slide is basedOn's header logo. Default values come from three
 * sources: view model property names used as placeholder text, fixed literal strings, and
 * localized resources read at the moment of creation.
 */
using ObdeVex.I18nResources.Properties;
using ObdeVex.Kiosk.Model;
using PropertiesNames = ObdeVex.Kiosk.Model.PropertiesNames;
using ObdeVex.Modules.Kiosk.ViewModels;
using System;

namespace ObdeVex.Modules.KioskEditor.Services
{
    /// <summary>
    /// Holds no fields, so every call is independent and one instance can serve any number of
    /// callers.
    /// </summary>
    public class SlideElementFactory
    {
        /// <summary>
        /// Builds a slide of the kind matching the given view model type, filled with default
        /// texts. Throws ArgumentException for any other type.
        /// </summary>
        public SlideElement CreateSlideElement(Type targetType, SlideElement basedOn = null)
        {
            // A fresh element is built on every call; basedOn is only read, through
            // TryGetPropertyValue.
            var slideDescryptor = new SlideElement();
            // Stays null when basedOn is null, and the HeaderLogo entry is then still added, with
            // a null value.
            string previousLogo = null;

            // Only the header logo is carried over from basedOn, so a new slide keeps the logo of
            // its neighbour; without basedOn the logo is null.
            if (basedOn != null)
                basedOn.TryGetPropertyValue(nameof(PropertiesNames.BaseSlideProperties.HeaderLogo), out previousLogo);

            // Base properties go in first; Properties.Add throws on a duplicate key, so a type
            // branch must not add a header key again.
            SetBaseSlideProperties(slideDescryptor, previousLogo);

            // Types are compared with ==, so a subclass of one of these view models does not match
            // and falls through to the ArgumentException branch.
            if (targetType == typeof(StartScreenViewModel))
            {
                // SlidesOrderManipulator compares SlideType with the literals "Pass" and "Refer",
                // so changing those two strings would break how Pass/Refer pairs are kept
                // together.
                slideDescryptor.SlideType = "StartScreen";
                // Many defaults are the view model property name itself, such as "ButtonText", and
                // serve as visible placeholder text until the user edits it.
                slideDescryptor.Properties.Add(PropertiesNames.StartScreenProperties.ButtonText.ToString(), nameof(StartScreenViewModel.ButtonText));
                slideDescryptor.Properties.Add(PropertiesNames.StartScreenProperties.MainText.ToString(), nameof(StartScreenViewModel.MainText));
            }
            else if (targetType == typeof(TextViewModel))
            {
                slideDescryptor.SlideType = "Text";
                slideDescryptor.Properties.Add(PropertiesNames.TextSlideProperties.ButtonForwardText.ToString(), nameof(TextViewModel.ButtonForwardText));
                slideDescryptor.Properties.Add(PropertiesNames.TextSlideProperties.MainText.ToString(), nameof(TextViewModel.MainText));
            }
            else if (targetType == typeof(PictureViewModel))
            {
                slideDescryptor.SlideType = "Picture";
                slideDescryptor.Properties.Add(PropertiesNames.PictureSlideProperties.ButtonForwardText.ToString(), nameof(PictureViewModel.ButtonForwardText));
                slideDescryptor.Properties.Add(PropertiesNames.PictureSlideProperties.MainText.ToString(), nameof(PictureViewModel.MainText));
                // The picture position is stored as the enum member's name, so a new picture slide
                // starts with the Left position.
                slideDescryptor.Properties.Add(PropertiesNames.PictureSlideProperties.PicturePostitionOption.ToString(), PropertiesNames.PicturePositionOptions.Left.ToString());
            }
            else if (targetType == typeof(PassViewModel))
            {
                slideDescryptor.SlideType = "Pass";
                // Pass and Refer share the PassReferProperties keys and differ only in the default
                // text, which lets one editor serve both.
                slideDescryptor.Properties.Add(PassReferProperties.MainText.ToString(), "PassText");
                slideDescryptor.Properties.Add(PassReferProperties.ButtonForwardText.ToString(), "ButtonForward");
            }
            else if (targetType == typeof(ReferViewModel))
            {
                slideDescryptor.SlideType = "Refer";
                slideDescryptor.Properties.Add(PassReferProperties.MainText.ToString(), "ReferText");
                slideDescryptor.Properties.Add(PassReferProperties.ButtonForwardText.ToString(), "ButtonForward");
            }
            else if (targetType == typeof(QuestionnaireViewModel))
            {
                slideDescryptor.SlideType = "Questionnaire";
                // The question text default is the literal "QuestionText", while the three answers
                // take the view model property names.
                slideDescryptor.Properties.Add(PropertiesNames.QuestionnaireProperties.QuestionText.ToString(), "QuestionText");
                slideDescryptor.Properties.Add(PropertiesNames.QuestionnaireProperties.AnswerFirst.ToString(), nameof(QuestionnaireViewModel.AnswerFirst));
                slideDescryptor.Properties.Add(PropertiesNames.QuestionnaireProperties.AnswerSecond.ToString(), nameof(QuestionnaireViewModel.AnswerSecond));
                slideDescryptor.Properties.Add(PropertiesNames.QuestionnaireProperties.AnswerThird.ToString(), nameof(QuestionnaireViewModel.AnswerThird));
                // As with the picture position, the alignment is stored as an enum name string,
                // here Horizontal.
                slideDescryptor.Properties.Add(PropertiesNames.QuestionnaireProperties.AllignmentOption.ToString(), PropertiesNames.QuestionnaireAllignmentOptions.Horizontal.ToString());
            }
            else if (targetType == typeof(PatientFormViewModel))
            {
                slideDescryptor.SlideType = "PatientForm";
                slideDescryptor.Properties.Add(PropertiesNames.PatientFormProperties.ButtonText.ToString(), nameof(PatientFormViewModel.ButtonText));
                // A fixed literal here, unlike the button text, which comes from nameof.
                slideDescryptor.Properties.Add(PropertiesNames.PatientFormProperties.MainText.ToString(), "MainText");
                // Popup texts use localized resources, so a new slide gets them in the current UI
                // language.
                slideDescryptor.Properties.Add(nameof(PatientFormViewModel.DecisionPopupText), Resources.Do_you_want_stop_test);
                // The popup asks whether to stop the test, so "No" is the continue-session text
                // and "Yes" the leave-session text.
                slideDescryptor.Properties.Add(nameof(PatientFormViewModel.DecisionPopupContinueSessionText), Resources.No);
                slideDescryptor.Properties.Add(nameof(PatientFormViewModel.DecisionPopupLeaveSessionText), Resources.Yes);
            }
            else if (targetType == typeof(TestViewModel))
            {
                slideDescryptor.SlideType = "Test";
                slideDescryptor.Properties.Add(PropertiesNames.TestSlideProperties.ResponseButtonText.ToString(), nameof(TestViewModel.ResponseButtonText));
                slideDescryptor.Properties.Add(PropertiesNames.TestSlideProperties.MainText.ToString(), nameof(TestViewModel.MainText));
                // These keys are the TestViewModel property names from nameof, not PropertiesNames
                // members, so renaming one of those properties changes the key written into new
                // slides.
                slideDescryptor.Properties.Add(nameof(TestViewModel.LeftEarText), Resources.Left_ear);
                slideDescryptor.Properties.Add(nameof(TestViewModel.RightEarText), Resources.Right_ear);
                slideDescryptor.Properties.Add(nameof(TestViewModel.NoResponseMessage), Resources.No_response);
                slideDescryptor.Properties.Add(nameof(TestViewModel.TestIncompleteMessage), Resources.Test_incomplete);
                slideDescryptor.Properties.Add(nameof(TestViewModel.TooMuchNoiseMessage), Resources.Too_much_noise);
                slideDescryptor.Properties.Add(nameof(TestViewModel.DecisionPopupText), Resources.Do_you_want_stop_test);
                slideDescryptor.Properties.Add(nameof(TestViewModel.DecisionPopupContinueSessionText), Resources.No);
                slideDescryptor.Properties.Add(nameof(TestViewModel.DecisionPopupLeaveSessionText), Resources.Yes);
            }
            else if (targetType == typeof(AudiogramViewModel))
            {
                slideDescryptor.SlideType = "Audiogram";
                // Besides the header entries, an audiogram slide gets only its forward button
                // text.
                slideDescryptor.Properties.Add(PropertiesNames.AudiogramProperties.ButtonForwardText.ToString(), nameof(AudiogramViewModel.ButtonForwardText));
            }
            else if (targetType == typeof(EndScreenViewModel))
            {
                slideDescryptor.SlideType = "EndScreen";
                slideDescryptor.Properties.Add(PropertiesNames.EndScreenProperties.FinishButtonText.ToString(), nameof(EndScreenViewModel.FinishButtonText));
                // As on the patient form, MainText gets the literal "MainText" while the button
                // text comes from nameof.
                slideDescryptor.Properties.Add(PropertiesNames.EndScreenProperties.MainText.ToString(), "MainText");
            }
            else
            {
                // Every type accepted here also needs a matching SlideType case in
                // SlidePropertiesViewModelFactory.GetProperties.
                throw new ArgumentException(string.Format("{0} is invalid SlideType. Consider adding related ViewModel class.", targetType));
            }

            // The slide leaves here without Id, BackId or ForwardId; SlidesOrderManipulator writes
            // those in its collection-change handler once the slide is inserted into the list.
            return slideDescryptor;
        }

        /// <summary>
        /// Writes the only three keys that every slide kind shares. Because Add throws on a
        /// duplicate key, calling this twice on the same target would fail.
        /// </summary>
        private static void SetBaseSlideProperties(SlideElement target, string previousLogo)
        {
            target.Properties.Add(PropertiesNames.BaseSlideProperties.HeaderLeftText.ToString(), nameof(BaseViewModel.HeaderLeftText));
            target.Properties.Add(PropertiesNames.BaseSlideProperties.HeaderMiddleText.ToString(), nameof(BaseViewModel.HeaderMiddleText));
            // The logo value is stored as given, null included, so the key is always present on a
            // new slide.
            target.Properties.Add(PropertiesNames.BaseSlideProperties.HeaderLogo.ToString(), previousLogo);
        }
    }
}
