/*
 * Choices for handling a bad frequency, how a failure is classified, and the event signatures used
 * to report each.
 */
namespace ObdeVex.Modules.Audiometer.Tests.Audiometer;

public enum BadFrequencyAction
{
    Skip,

    Pause
}

public delegate void ComputerTestEvent(ComputerTest test);

/// <summary>
/// Takes the base type, so any ComputerTestBase can report it.
/// </summary>
public delegate void ComputerTestFailEvent(ComputerTestBase test, FailType failType);

public enum FailType
{
    NoResponse,

    ErraticResponse,

    /// <summary>
    /// Used for a repeated tone
    /// </summary>
    NoCorrelationOnRepeat
}
