using Bralera.Hardware.Audiometer;
using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Common.AudiometryChart.ViewModels;
using ObdeVex.Common.Services;
using ObdeVex.Modules.Audiometer.Models;
using ObdeVex.Modules.Audiometer.Services;
using ObdeVex.Modules.Audiometer.ViewModels.Tone;
using ObdeVex.Modules.Common.Events;
using ObdeVex.Modules.Common.ViewModels.Modules;
using Prism.Events;
using TeslaIntegration.DeviceController;
using Bralera.DataProvider;
using ObdeVex.Common;

namespace ObdeVex.Modules.Audiometer.ViewModels.Modules
{
    /// <summary>
    /// Selector for the tone audiometry module. It passes ModuleType.AudiometryTone to the base, with
    /// true as the last flag, which the speech selector sets to false; the meaning of that flag is
    /// defined by the base class.
    /// </summary>
    public class AudiometryToneSelectorViewModel : ModuleSelectorAbstractViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AudiometryToneSelectorViewModel"/> class for command handling
        /// </summary>
        /// <param name="eventAggregator">The event aggregator</param>
        /// <param name="presentedTestService">The presented test service</param>
        public AudiometryToneSelectorViewModel(IEventAggregator eventAggregator, PresentedTestService presentedTestService)
            : base(ModuleType.AudiometryTone, eventAggregator, presentedTestService, true)
        {
        }
    }
}
