/*
 * Reports auto-test progress. The current step comes from the monitor's StepStarted event, while
 * the total is recomputed from the settings on every read.
 */
using ObdeVex.Domain;
using System;
using System.Linq;

namespace ObdeVex.AutoTestTools.Services
{
    public class TestProgressWatcher : ITestProgressWatcher
    {
        private readonly IAutoTestSettingService autoTestSettingService;
        private int currentStepNumber;

        public TestProgressWatcher(IAutoTestSettingService autoTestSettingService, FrequencyStepMonitor monitor)
        {
            this.autoTestSettingService = autoTestSettingService;
            monitor.StepStarted += Monitor_StepStarted;
        }

        public event EventHandler StateChanged;

        public int CurrentStepNumber => currentStepNumber;

        public int TotalStepsCount
        {
            get
            {
                var total = 0;
                // For example, six presented frequencies with the 1 kHz retest on give 7 steps per
                // ear, so Ear.Both totals 14.
                var singleEarFrequenciesCount = this.autoTestSettingService.Frequencies.Count(e => e.IsPresented) + (this.autoTestSettingService.Retesting1kHz ? 1 : 0);
                if (this.autoTestSettingService.SelectedEar == Ear.Both)
                {
                    total = singleEarFrequenciesCount * 2;
                }
                else if (this.autoTestSettingService.SelectedEar == Ear.Left || this.autoTestSettingService.SelectedEar == Ear.Right)
                {
                    total = singleEarFrequenciesCount;
                }

                // Any ear value other than Left, Right or Both leaves the total at 0.
                return total;
            }
        }

        private void Monitor_StepStarted(object sender, FrequencyStepStartedArgs e)
        {
            // StepIndex is taken as is, so the step number follows the monitor's own indexing.
            this.currentStepNumber = e.FrequencyStep.StepIndex;
            this.StateChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
