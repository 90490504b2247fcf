/*
 * Fills in default texts on a loaded application descriptor. Top-level slides of type PatientForm
 * or Test get localized stop-session popup strings. Test slides also get ear labels and result
 * messages. Mail inputs among a patient form's children get a confirm text, and the preset
 * settings get a result submit address. UpdateValue writes only absent keys, so values stored in
 * the definition win and repeated calls change nothing.
 */
namespace ObdeVex.Modules.Kiosk.Services
{
    using ObdeVex.I18nResources.Properties;
    using ObdeVex.Kiosk.Model;
    using ObdeVex.Kiosk.Model.ApplicationDefinition;
    using ObdeVex.Kiosk.Model.PropertiesNames;
    using System.Linq;

    public static class ApplicationDescryptorUpdateService
    {
        public static void Update(ApplicationDescryptor applicationDescryptor)
        {
            foreach (var patientFormSlide in applicationDescryptor.ViewsOrder.Where(e => e.SlideType == "PatientForm"))
            {
                // Continue maps to No and leave maps to Yes because the popup asks whether to stop
                // the test.
                UpdateValue(patientFormSlide, "DecisionPopupContinueSessionText", Resources.No);
                UpdateValue(patientFormSlide, "DecisionPopupLeaveSessionText", Resources.Yes);
                UpdateValue(patientFormSlide, "DecisionPopupText", Resources.Do_you_want_stop_test);

                // Only direct children are scanned, so mail inputs nested deeper are not filled.
                foreach (var mailPatientForm in patientFormSlide.Children.Where(e => e.SlideType == CustomInputs.MailPatientFormInput))
                {
                    UpdateValue(mailPatientForm, "ConfirmText", Resources.OK);
                }
            }

            foreach (var test in applicationDescryptor.ViewsOrder.Where(e => e.SlideType == "Test"))
            {
                UpdateValue(test, "LeftEarText", Resources.Left_ear);
                UpdateValue(test, "RightEarText", Resources.Right_ear);
                UpdateValue(test, "NoResponseMessage", Resources.No_response);
                UpdateValue(test, "TestIncompleteMessage", Resources.Test_incomplete);
                UpdateValue(test, "TooMuchNoiseMessage", Resources.Too_much_noise);
                UpdateValue(test, "DecisionPopupContinueSessionText", Resources.No);
                UpdateValue(test, "DecisionPopupLeaveSessionText", Resources.Yes);
                UpdateValue(test, "DecisionPopupText", Resources.Do_you_want_stop_test);
            }

            // The preset settings descriptor follows the same absent-key rule, so a stored submit
            // address is kept.
            UpdateValue(applicationDescryptor.PresetSettingsDescryptor, nameof(PresetSettingsNames.BeepSubmitUrl), "https://results-service.example/api/SimpleResults");
        }

        private static void UpdateValue(SlideElement slide, string key, object value)
        {
            // A key that is present, even with a null or empty value, is left untouched.
            if (!slide.Properties.ContainsKey(key))
            {
                slide.SetPropertyValue(key, value);
            }
        }
    }
}
