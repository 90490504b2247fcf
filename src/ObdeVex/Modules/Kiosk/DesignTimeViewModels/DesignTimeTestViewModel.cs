/*
 * Presets a test screen for the left ear at frequency 500, with instruction text, a response
 * button label, and both the tested frequency and an extra message shown.
 */
using ObdeVex.Domain;
using ObdeVex.Modules.Kiosk.ViewModels;

namespace ObdeVex.Modules.Kiosk.DesignTimeViewModels
{
    public class DesignTimeTestViewModel : TestViewModel
    {
        public DesignTimeTestViewModel()
            : base()
        {
            Frequency = 500;
            MainText = "When you hear the sound PRESS THE BUTTON";
            ResponseButtonText = "Wduś!";
            Ear = Ear.Left;
            ShowAdditionalMessage = true;
            ShowTestedFrequency = true;
            AdditionalMessage = "Error 808";
        }
    }
}
