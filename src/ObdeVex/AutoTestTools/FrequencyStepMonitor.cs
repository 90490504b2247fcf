using System;
using TeslaIntegration.Interfaces;

namespace ObdeVex.AutoTestTools
{
    /// <summary>
    /// What the running step presents: the steps set the values, the screens follow the events.
    /// Each event is raised on the step's thread with the monitor as sender.
    /// </summary>
    public class FrequencyStepMonitor
    {
        private int currentFrequency;
        private float currentLevel;
        private SpeakerSide currentSpeakerSide;
        private bool isAcceptableNoiseLimitExceeded;

        /// <summary>
        /// Raised on every set of CurrentFrequency, also when the value stays the same.
        /// </summary>
        public event EventHandler FrequencySet;

        public event EventHandler FrequencyChanged;

        public event EventHandler CurrentLevelChanged;

        public event EventHandler CurrentSpeakerSideChanged;

        public event EventHandler IsAcceptableNoiseLimitExceededChanged;

        /// <summary>
        /// Raised when a standard-method step starts.
        /// </summary>
        public event EventHandler<FrequencyStepStartedArgs> StepStarted;

        public int CurrentFrequency
        {
            get => currentFrequency;
            set
            {
                bool changed = currentFrequency != value;
                currentFrequency = value;
                FrequencySet?.Invoke(this, EventArgs.Empty);
                if (changed)
                {
                    FrequencyChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public float CurrentLevel
        {
            get => currentLevel;
            set
            {
                if (currentLevel == value)
                {
                    return;
                }
                currentLevel = value;
                CurrentLevelChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public SpeakerSide CurrentSpeakerSide
        {
            get => currentSpeakerSide;
            set
            {
                if (currentSpeakerSide == value)
                {
                    return;
                }
                currentSpeakerSide = value;
                CurrentSpeakerSideChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool IsAcceptableNoiseLimitExceeded
        {
            get => isAcceptableNoiseLimitExceeded;
            set
            {
                if (isAcceptableNoiseLimitExceeded == value)
                {
                    return;
                }
                isAcceptableNoiseLimitExceeded = value;
                IsAcceptableNoiseLimitExceededChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        internal void OnStepStarted(FrequencyStep frequencyStep)
        {
            StepStarted?.Invoke(this, new FrequencyStepStartedArgs { FrequencyStep = frequencyStep });
        }
    }
}
