/*
 * Declares progress as a current step against a total, with StateChanged signalling updates;
 * MockedAutoTestType picks a mocked delayer's mode.
 */
using System;

namespace ObdeVex.AutoTestTools.Services
{
    public enum MockedAutoTestType
    {
        DUMMY,
        AUTO_TEST_WITH_RESPONSES,
    }

    public interface ITestProgressWatcher
    {
        int TotalStepsCount { get; }
        int CurrentStepNumber { get; }

        event EventHandler StateChanged;
    }
}
