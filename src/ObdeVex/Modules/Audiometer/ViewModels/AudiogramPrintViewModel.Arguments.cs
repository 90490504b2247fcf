/*
 * Defines the audiogram print layout choices and a struct that gathers the services, patient and
 * examiner data, calculators and result view models into one constructor argument.
 */
namespace ObdeVex.Modules.Audiometer.ViewModels;

using System;

using ObdeVex.Common.Providers;
using ObdeVex.Model.Audiometry;
using ObdeVex.Modules.Audiometer.Controls.IndicatorCalculators;
using ObdeVex.Modules.Audiometer.Services;
using ObdeVex.Modules.Audiometer.ViewModels.Speech;
using ObdeVex.Modules.Audiometer.ViewModels.Tone;
using ObdeVex.Modules.Common.Services;

using Bralera.DataProvider;

/// <summary>
/// Either one ear is placed on the left side, or both ears share a single graph.
/// </summary>
public enum AudiogramLayout
{
    LeftEarOnLeftSide,

    RightEarOnLeftSide,

    BothEarsOnSameGraph
}

/// <summary>
/// Public mutable fields: any field left unset keeps its default, which is null for references,
/// false for the flag and DateTime.MinValue for ConductionDate.
/// </summary>
public struct AudiogramPrintViewModelContructorArguments
{
    public IPrintoutSettingsService CommonSettingsService;

    public IPatient Patient;

    public IExaminer Examiner;

    public DeviceSettings CurrentSessionRecordDeviceSettings;

    public bool IsRightToLeftFlowDirectionLanguageSet;

    public CustomLogoProvider LogoProvider;

    public NIHLCalculator NIHLCalculator;

    public NormCurvesVmServiceFactory NormCurvesServiceFactory;

    public PhlCalculator PhlCalculator;

    public PtaCalculator PtaCalculator;

    public SettingsService Settings;

    public DateTime ConductionDate;

    public SpeechTestResultViewModel SpeechResultsVM;

    public SrtProvider SrtProvider;

    public ToneResultViewModel ToneResults;
}
