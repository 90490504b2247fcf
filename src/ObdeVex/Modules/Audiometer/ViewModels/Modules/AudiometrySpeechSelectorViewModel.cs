using Bralera.Common.Services;
using Bralera.DataProvider;
using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Common.AudiometryChart.ViewModels;
using ObdeVex.Common.Services;
using ObdeVex.Modules.Audiometer.Events;
using ObdeVex.Modules.Audiometer.Models;
using ObdeVex.Modules.Audiometer.Services;
using ObdeVex.Modules.Audiometer.ViewModels.Speech;
using ObdeVex.Modules.Audiometer.ViewModels.Tone;
using ObdeVex.Modules.Common.Events;
using ObdeVex.Modules.Common.ViewModels.Modules;
using Prism.Events;
using MathNet.Spatial.Euclidean;
using ObdeVex.Common;

namespace ObdeVex.Modules.Audiometer.ViewModels.Modules
{
/// <summary>
/// Selector for the speech module. It differs from the tone selector only in passing
/// ModuleType.AudiometrySpeech and false as the last base flag, so any other selection behaviour lives in
/// ModuleSelectorAbstractViewModel.
/// </summary>
public class AudiometrySpeechSelectorViewModel : ModuleSelectorAbstractViewModel
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AudiometrySpeechSelectorViewModel"/> class for command handling
    /// </summary>
    /// <param name="eventAggregator">The event aggregator</param>
    /// <param name="presentedTestService">The presented test service</param>
    public AudiometrySpeechSelectorViewModel(IEventAggregator eventAggregator, PresentedTestService presentedTestService)
        : base(ModuleType.AudiometrySpeech, eventAggregator, presentedTestService, false)
    {
    }
}
}
