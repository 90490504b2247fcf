/*
 * Exposes the stored auto-test settings as read-write properties, with Save to persist them and
 * SettingsChanged to signal updates.
 */
using ObdeVex.AutoTestTools.Enums;
using ObdeVex.Domain;
using ObdeVex.Model.Audiometry;
using System;

namespace ObdeVex.AutoTestTools.Services
{
    /// <summary>
    /// Provides configurable settings of auto test that are stored but not shared between themselfes
    /// </summary>
    public interface IAutoTestSettingService
    {
        event EventHandler SettingsChanged;

        /// <summary>
        /// PauseAndRestartFrequencyOnNoiseLimitExceeded reads this once: double.PositiveInfinity
        /// turns noise checking off, and any other value becomes the ceiling for averaged room
        /// noise.
        /// </summary>
        double AcceptableNoiseLimit { get; set; }
        bool AcceptableNoisePauseEnabled { get; set; }
        /// <summary>
        /// TestProgressWatcher counts only the entries whose IsPresented is true.
        /// </summary>
        FrequencySetting[] Frequencies { get; set; }
        RepeatIfFailCounter FrequencyRepeatNumber { get; set; }
        short MaximumTestLevel { get; set; }
        short MinimalThreshold { get; set; }
        int PeaksAndValleys { get; set; }
        bool PulseTone { get; set; }
        /// <summary>
        /// When true, TestProgressWatcher adds one extra step per tested ear.
        /// </summary>
        bool Retesting1kHz { get; set; }
        int Reversals { get; set; }
        Ear SelectedEar { get; set; }
        AudiogramTestType SelectedTestType { get; set; }
        bool ShowTestedFrequency { get; set; }
        int SimpleResultsPassCount { get; set; }
        StepLevel StepLevel { get; set; }
        bool StopTestOnNoResponse { get; set; }
        short TestStartingLevel { get; set; }
        WHTestMethod WHTestMethod { get; set; }

        void Save();
    }
}
