using Bralera.Common.Services;
using Bralera.DataProvider;
using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Common.AudiometryChart.Services;
using ObdeVex.Common.AudiometryChart.ViewModels;
using ObdeVex.Common.PresentedTestServiceClasses.ViewModels;
using ObdeVex.Common.Services;
using ObdeVex.Common.TemplateTestSelector.ViewModels;
using ObdeVex.Modules.Audiometer.ControlPanelViewModels.Condition;
using ObdeVex.Modules.Audiometer.ControlPanelViewModels.Phones;
using ObdeVex.Modules.Audiometer.Events;
using ObdeVex.Modules.Audiometer.Models;
using ObdeVex.Modules.Audiometer.Services;
using ObdeVex.Modules.Audiometer.ViewModels.Generator.Speech;
using ObdeVex.Modules.Audiometer.ViewModels.Speech;
using ObdeVex.Modules.Audiometer.ViewModels.Tone;
using ObdeVex.Modules.Audiometer.WpfControls;
using ObdeVex.Modules.Common.Events;
using ObdeVex.Modules.Common.Printing.PrintoutViewModels;
using ObdeVex.Modules.Common.ViewModels.Modules;
using Atlas.Modules.Speech.ViewModels.Speech;
using Prism.Events;
using MathNet.Spatial.Euclidean;
using ObdeVex.Model.TestDefinition;
using IA.SDK.Interfaces;
using ObdeVex.Common;
using ObdeVex.Common.AutoTest;
using ObdeVex.Model.TestDefinition.AutomaticTest.Interface;

namespace ObdeVex.Modules.Audiometer.ViewModels.Modules
{
/// <summary>
/// Selector for the speech module. It differs from the tone selector only in passing
/// ModuleType.Speech and false as the last base flag, so any other selection behaviour lives in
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
        : base(ModuleType.Speech, eventAggregator, presentedTestService, false)
    {
    }
}
}
