/*
 * Subclasses the speech settings view model with two null constructor arguments and categorisation
 * marked available.
 */
using ObdeVex.Modules.Audiometer.ViewModels;

namespace ObdeVex.Modules.Audiometer.DesignTimeViewModels
{
    public class DesignTimeSpeechSettingsViewModel : SpeechSettingsViewModel
    {
        public DesignTimeSpeechSettingsViewModel() : base(null, null)
        {
            CategorisationAvailable = true;
        }
    }
}
