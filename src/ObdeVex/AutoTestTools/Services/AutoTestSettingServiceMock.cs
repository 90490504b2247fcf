/*
 * Serves every auto-test setting as a plain auto-property held in memory, so a value one caller
 * sets is what the next caller reads, with no validation or conversion in between; the constructor
 * gives Frequencies and MaximumTestLevel starting values.
 */
using System;

using ObdeVex.AutoTestTools.Enums;
using ObdeVex.Domain;

using TeslaIntegration;

namespace ObdeVex.AutoTestTools.Services
{
    /// <summary>
    /// In-memory settings. Save keeps nothing, and SettingsChanged is never raised here.
    /// </summary>
    public class AutoTestSettingServiceMock : IAutoTestSettingService
    {
        public AutoTestSettingServiceMock()
        {
            // GetFrequenciesAsIntArrayAccordingToSettings filters this array with Where, so
            // leaving it null would throw there.
            Frequencies = ObdeVex.AutoTestTools.FrequencySetting.GetDefaultSettings();
            // Only the frequencies and the 60 maximum level are preset. Every other setting starts
            // at its type default, so Reversals is 0 unless set.
            MaximumTestLevel = (short)60;
        }


        public event EventHandler SettingsChanged;

        #region Frequencies Settings

        /// <summary>
        /// This double and AcceptableNoiseLevel are separate properties; setting one never updates
        /// the other unless a caller converts through AcceptableNoiseLevelResolver.
        /// </summary>
        public double AcceptableNoiseLimit { get; set; }

        public bool AcceptableNoisePauseEnabled { get; set; }

        public FrequencySetting[] Frequencies { get; set; }

        public RepeatIfFailCounter FrequencyRepeatNumber { get; set; }

        #endregion

        #region Test Setup

        public short MaximumTestLevel { get; set; }

        /// <summary>
        /// Starts at 0, and the provider passes it straight to each frequency step.
        /// </summary>
        public short MinimalThreshold { get; set; }

        public int PeaksAndValleys { get; set; }

        public bool Retesting1kHz { get; set; }

        public int Reversals { get; set; }

        #endregion

        #region Test Other Settings

        public Ear SelectedEar { get; set; }

        public ObdeVex.Model.Audiometry.AudiogramTestType SelectedTestType { get; set; }

        public bool ShowTestedFrequency { get; set; }

        public int SimpleResultsPassCount { get; set; }

        public StepLevel StepLevel { get; set; }

        public bool StopTestOnNoResponse { get; set; }

        public short TestStartingLevel { get; set; }

        public WHTestMethod WHTestMethod { get; set; }

        public bool PulseTone { get; set; }

        public AcceptableNoiseLevels AcceptableNoiseLevel { get; set; }

        #endregion

        public void Save()
        {
            
        }
    }
}
