using System;

namespace ObdeVex.AutoTestTools
{
    public class FrequencyStepStartedArgs : EventArgs
    {
        /// <summary>
        /// The step that started; its StepIndex tells its place in the test.
        /// </summary>
        public FrequencyStep FrequencyStep { get; set; }
    }
}
