/*
 * Turns four public calls into internal events, so code that holds only the controller can stop,
 * pause, resume or restart a test without a reference to the running step.
 */
using System;

namespace ObdeVex.AutoTestTools
{
    public class AutoTestController
    {
        /// <summary>
        /// Handlers run synchronously on the caller's thread, and with no subscriber the ?.Invoke
        /// calls do nothing.
        /// </summary>
        internal event EventHandler StopRequested;

        internal event EventHandler PauseRequested;

        internal event EventHandler ResumeRequested;

        internal event EventHandler RestartFrequencyRequested;

        public void StopTest()
        {
            StopRequested?.Invoke(this, EventArgs.Empty);
        }

        public void PauseTest()
        {
            PauseRequested?.Invoke(this, EventArgs.Empty);
        }

        public void ResumeTest()
        {
            ResumeRequested?.Invoke(this, EventArgs.Empty);
        }

        public void RestartFrequencyTest()
        {
            RestartFrequencyRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
