/*
 * Date key constants, where each value equals its own identifier through nameof.
 */
namespace ObdeVex.Modules.Common.Tools;

public static class StaticDatePicker
{
    public const string EndDate = nameof(EndDate);
    public const string StartDate = nameof(StartDate);
}
