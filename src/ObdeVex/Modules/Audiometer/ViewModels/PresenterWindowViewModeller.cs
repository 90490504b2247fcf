/*
 * Presenter mode and tone wave type choices. Each member carries a LocalizedDescription attribute
 * that names a resource key together with the Resources type, so that its display text can be
 * looked up per language.
 */
namespace ObdeVex.Modules.Audiometer.ViewModels;

using ObdeVex.I18nResources.Properties;
using ObdeVex.Common.Tools;

public enum PresenterMode
{
    [LocalizedDescription(nameof(Resources.PresenterModePresenter), typeof(Resources))]
    Presenter,

    [LocalizedDescription(nameof(Resources.PresenterModeInterrupter), typeof(Resources))]
    Interrupter
}

/// <summary>
/// The four members combine sine or warble with continuous or pulsed output.
/// </summary>
public enum WaveType
{
    [LocalizedDescription(nameof(Resources.WaveTypeSineContinous), typeof(Resources))]
    SineContinous,

    [LocalizedDescription(nameof(Resources.WaveTypeSinePulse), typeof(Resources))]
    SinePulse,

    [LocalizedDescription(nameof(Resources.WaveTypeWarbleContinous), typeof(Resources))]
    WarbleContinous,

    [LocalizedDescription(nameof(Resources.WaveTypeWarblePulse), typeof(Resources))]
    WarblePulse
}
