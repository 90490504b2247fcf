namespace ObdeVex.Modules.Audiometer.Tests.Audiometer;

/// <summary>
/// Skipping a frequency gives CompletedWithErrors, not Aborted; Aborted is kept for a stop by the
/// user.
/// </summary>
public enum TestCompletionStatus
{
    /// <summary> Test finished with no errors and no aborts </summary>
    CompletedOk,

    /// <summary>
    /// Test finished, but there were errors (e.g. at least 1 frequency was skipped)
    /// </summary>
    CompletedWithErrors,

    /// <summary> Test aborted by the user </summary>
    Aborted
}

/// <summary>
/// Carries the final status once the controller ends a test run.
/// </summary>
public delegate void TestManagerCompletedEvent(PC850Controller testManager, TestCompletionStatus status);


public delegate void TestManagerEvent(PC850Controller testManager);

public delegate void TestManagerReasonEvent(PC850Controller testManager, string reason);

public delegate void TestManagerTestEvent(PC850Controller testManager, ATest test);
