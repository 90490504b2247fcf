/*
 * Design-time subclasses of the audiometer view models give the XAML designer sample state to
 * render without a device or services. Each has a parameterless constructor. Four of them pass
 * null for every base dependency and rely on the values they set here or on base defaults. The
 * audiogram print sample instead wires in other design-time view models and a settings service
 * built over default settings.
 */
using ObdeVex.Modules.Audiometer.ViewModels;
using ObdeVex.Modules.Audiometer.Services;
using ObdeVex.Modules.Audiometer.Properties;
using ObdeVex.Modules.Common.ViewModels;
using System.Collections.ObjectModel;
using ObdeVex.Modules.Common.Enums;

namespace ObdeVex.Modules.Audiometer.DesignTimeViewModels
{
    public class DesignTimeCommonAudiometrySettingsViewModel : CommonAudiometrySettingsViewModel
    {
        /// <summary>
        /// All three base dependencies are null, so only state set in this constructor or by base
        /// defaults is available to the designer.
        /// </summary>
        public DesignTimeCommonAudiometrySettingsViewModel() : base(null, null, null)
        {
            // Design-time only; enables categorisation so the designer shows those elements.
            CategorisationAvailable = true; //Show in style
        }
    }

    public class DesignTimeToneSettingsViewModel : ToneSettingsViewModel
    {
        public DesignTimeToneSettingsViewModel() : base(null, null, null)
        {
            CategorisationAvailable = true; //Show in style
        }
    }

    public class DesignTimeAudiometryAutoTestSettingsViewModel : AudiometryAutoTestSettingsViewModel
    {
        /// <summary>
        /// This base has a parameterless constructor, so the sample data is only the starting
        /// levels and the frequency list set below.
        /// </summary>
        public DesignTimeAudiometryAutoTestSettingsViewModel()
        {
            // Sample starting levels in 5 dB steps from -10 to 30, for the designer only.
            TestStartingLevels = new ObservableCollection<short> { -10, -5, 0, 5, 10, 15, 20, 25, 30 };
            // The two entries share 1000 Hz but differ in state: one is set with a Level25 pass
            // level, the other unset with NoLimit. The designer can show both item states side by
            // side.
            TestFreqsCollectionSettingViewModel = new TestFreqsCollectionSettingViewModel
                                                  {
                                                      TestFreqSettingViewModelCollecion = new ObservableCollection<TestFreqSettingViewModel>
                                                                                          {
                                                                                              new TestFreqSettingViewModel
                                                                                              {
                                                                                                  Frequency = 1000,
                                                                                                  IsSet = true,
                                                                                                  PassLevel = PassingLevels.Level25
                                                                                              },
                                                                                              new TestFreqSettingViewModel
                                                                                              {
                                                                                                  Frequency = 1000,
                                                                                                  IsSet = false,
                                                                                                  PassLevel = PassingLevels.NoLimit
                                                                                              }
                                                                                          }
                                                  };
        }
    }

    public class DesignTimeAudPrintPreviewAddonViewModel : AudPrintPreviewAddonViewModel
    {
        /// <summary>
        /// Both dependencies are null and nothing is set, so the designer shows the base defaults
        /// only.
        /// </summary>
        public DesignTimeAudPrintPreviewAddonViewModel() : base(null, null)
        {

        }
    }

    public class DesignTimeTeslaConnectionIndicatorViewModel : TeslaConnectionIndicatorViewModel
    {
        /// <summary>
        /// Both properties are set so the styled connected state and its tooltip appear in the
        /// designer.
        /// </summary>
        public DesignTimeTeslaConnectionIndicatorViewModel()
        {
            IsDeviceConnected = true; //Show in style
            Tooltip = "Tooltip"; //Show in style
        }
    }

    public class DesignTimeDeviceSettingsToolbarViewModel : DeviceSettingsToolbarViewModel
    {
        /// <summary>
        /// Both dependencies are null and nothing is set, so the designer shows the base defaults
        /// only.
        /// </summary>
        public DesignTimeDeviceSettingsToolbarViewModel() : base(null, null)
        {

        }
    }

    /// <summary>
    /// The print sample is composed from the tone and speech result design-time view models, so its
    /// preview shows their sample data.
    /// </summary>
    public class DesignTimeAudiogramPrintViewModel : AudiogramPrintViewModel
    {
        /// <summary>
        /// Design-time only; settings are built from empty defaults with right-ear-on-left layout
        /// so the designer can render the printout without a device or database.
        /// </summary>
        public DesignTimeAudiogramPrintViewModel() : base(new AudiogramPrintViewModelContructorArguments()
                                                              {
                                                                      ToneResults = new DesignTimeToneResultViewModel(),
                                                                      SpeechResultsVM = new DesignTimeSpeechTestResultViewModel(),
                                                                      Settings = new SettingsService(new Settings(), null) { AudiogramLayout = AudiogramLayout.RightEarOnLeftSide }
                                                          })
        {
            // The same layout is set here and in the settings service passed to the base, so the
            // displayed layout matches those settings.
            AudiogramLayoutFromSettings = AudiogramLayout.RightEarOnLeftSide;
        }
    }
}
