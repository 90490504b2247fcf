/*
 * Holds the auto-test options of the current preset, loaded from the PresetSettingsDescryptor of
 * the application descriptor that IAppDescryptorService supplies. The constructor resets the
 * frequency list to its defaults, loads, and then subscribes to descriptor changes. Each change
 * clears every value and loads again, so nothing from an earlier descriptor survives. Save writes
 * the current properties back into that same descriptor element through SettingsDescryptorBuilder
 * and then raises SettingsChanged.
 */
using ObdeVex.AutoTestTools;
using ObdeVex.AutoTestTools.Enums;
using ObdeVex.AutoTestTools.Services;
using ObdeVex.Domain;
using ObdeVex.Kiosk.Model;
using ObdeVex.Kiosk.Model.ApplicationDefinition;
using ObdeVex.Kiosk.Model.PropertiesNames;
using ObdeVex.Kiosk.Model.Services;
using ObdeVex.Modules.KioskEditor.Services;
using ObdeVex.Model.Audiometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObdeVex.Modules.Kiosk.Services
{
    public class PresetAutoTestSettingsService : IAutoTestSettingService
    {
        /// <summary>
        /// FreqsToDefault must run before LoadData. LoadData assigns Frequencies only when the
        /// descriptor holds an AutoTestFrequencies group, so without this step Frequencies would
        /// stay null when no descriptor is loaded.
        /// </summary>
        public PresetAutoTestSettingsService(IAppDescryptorService appDescryptorService)
        {
            this.appDescryptorService = appDescryptorService;
            FreqsToDefault();
            LoadData();
            this.appDescryptorService.ApplicationDescryptorChanged += ApplicationDescryptorService_ApplicationDescryptorChanged;
        }

        public event EventHandler SettingsChanged;

        public double AcceptableNoiseLimit { get; set; }

        public bool AcceptableNoisePauseEnabled { get; set; }

        public FrequencySetting[] Frequencies { get; set; }

        public RepeatIfFailCounter FrequencyRepeatNumber { get; set; }

        public short MaximumTestLevel { get; set; }

        public short MinimalThreshold { get; set; }

        public int PeaksAndValleys { get; set; }

        public bool PulseTone { get; set; }

        public bool Retesting1kHz { get; set; }

        public int Reversals { get; set; }

        public Ear SelectedEar { get; set; }

        public AudiogramTestType SelectedTestType { get; set; }

        public bool ShowTestedFrequency { get; set; }

        public int SimpleResultsPassCount { get; set; }

        public StepLevel StepLevel { get; set; }

        public bool StopTestOnNoResponse { get; set; }

        public short TestStartingLevel { get; set; }

        public WHTestMethod WHTestMethod { get; set; }

        /// <summary>
        /// Returns without writing or raising SettingsChanged when no application descriptor is
        /// loaded. Edits made then stay only in memory and are replaced on the next descriptor
        /// change.
        /// </summary>
        public void Save()
        {
            if (appDescryptorService.ApplicationDescryptor == null)
            {
                return;
            }

            SettingsDescryptorBuilder descryptorBuilder = new SettingsDescryptorBuilder(appDescryptorService.ApplicationDescryptor.PresetSettingsDescryptor);
            descryptorBuilder.FillSettings(this);
            SettingsChanged?.Invoke(this, EventArgs.Empty);
        }

        private const short DefaultMaximumTestLevel = 60;
        private readonly IAppDescryptorService appDescryptorService;

        /// <summary>
        /// LoadData returns early when the descriptor or its preset element is missing, so without
        /// ClearData first the previous descriptor's values would remain.
        /// </summary>
        private void ApplicationDescryptorService_ApplicationDescryptorChanged(object sender, EventArgs e)
        {
            // Clear so previous descryptor values are not shown. Also for null descryptor no information down
            ClearData();
            LoadData();
        }
        /// <summary>
        /// After the shared helper clears the properties, Frequencies is set back to the default
        /// list, so the list after a clear matches the one at construction.
        /// </summary>
        private void ClearData()
        {
            PresetSettingsHelpers.ClearData(this);
            FreqsToDefault();
        }

        private void FreqsToDefault()
        {
            Frequencies = FrequencySetting.GetDefaultSettings();
        }

        private void LoadData()
        {
            var descryptor = appDescryptorService.ApplicationDescryptor;

            if (descryptor == null || descryptor.PresetSettingsDescryptor == null)
            {
                return;
            }

            // Only the first child whose SlideType equals the AutoTestFrequencies name is used. If
            // there is none, Frequencies keeps its current value, which is the default list after
            // construction or a clear.
            var presetSettingDescryptor = descryptor.PresetSettingsDescryptor.Children.Where(child => child.SlideType == PresetSettingsNames.AutoTestFrequencies.ToString()).FirstOrDefault();
            if (presetSettingDescryptor != null)
            {
                var frequencySettings = new List<FrequencySetting>();
                foreach (var child in presetSettingDescryptor.Children)
                {
                    // The non-short-circuit & runs all four lookups even after one fails. The
                    // entry is added only when all four succeed, so a child lacking any one
                    // property is skipped without error.
                    if (child.TryGetPropertyValue<short>(PresetSettingsNames.FrequencySettingFrequency, out short frequency)
                        & child.TryGetPropertyValue<bool>(PresetSettingsNames.FrequencySettingIsPassLevelEnabled, out bool isPassLevelEnabled)
                        & child.TryGetPropertyValue<bool>(PresetSettingsNames.FrequencySettingIsPresented, out bool isPresented)
                        & child.TryGetPropertyValue<short>(PresetSettingsNames.FrequencySettingPassLevel, out short passLevel))
                    {
                        frequencySettings.Add(new FrequencySetting
                        {
                            Frequency = frequency,
                            IsPassLevelEnabled = isPassLevelEnabled,
                            IsPresented = isPresented,
                            PassLevel = passLevel,
                        });
                    }
                }

                // Assigned whenever the group exists, so a group whose children all fail to parse
                // yields an empty array, not the defaults.
                Frequencies = frequencySettings.ToArray();
            }

            // The success flag is ignored here and in the later scalar reads, so each property
            // takes whatever out value the lookup gives when the key is absent.
            descryptor.PresetSettingsDescryptor.TryGetPropertyValue(PresetSettingsNames.AutoTestTestStartingLevel, out short testStartingLevel);
            TestStartingLevel = testStartingLevel;
            descryptor.PresetSettingsDescryptor.TryGetPropertyValue(PresetSettingsNames.AutoTestMinimalThreshold, out short minimalThreshold);
            MinimalThreshold = minimalThreshold;
            // The numeric AcceptableNoiseLimit key, which Save writes, wins when present.
            // Otherwise the AcceptableNoiseLevels enum value is read and converted to a limit by
            // AcceptableNoiseLevelResolver.
            if (descryptor.PresetSettingsDescryptor.TryGetPropertyValue("AcceptableNoiseLimit", out double acceptableNoiseLimit))
            {
                AcceptableNoiseLimit = acceptableNoiseLimit;
            }
            else
            {
                descryptor.PresetSettingsDescryptor.TryGetPropertyValue(PresetSettingsNames.AutoTestAcceptableNoiseLevel, out AcceptableNoiseLevels acceptableNoiseLevel);
                AcceptableNoiseLimit = AcceptableNoiseLevelResolver.GetValue(acceptableNoiseLevel);
            }

            descryptor.PresetSettingsDescryptor.TryGetPropertyValue(PresetSettingsNames.AutoTestRetesting1kHz, out bool is1kHzRetestingEnabled);
            Retesting1kHz = is1kHzRetestingEnabled;
            descryptor.PresetSettingsDescryptor.TryGetPropertyValue(PresetSettingsNames.AutoTestWHTestMethod, out WHTestMethod whTestMethod);
            WHTestMethod = whTestMethod;
            descryptor.PresetSettingsDescryptor.TryGetPropertyValue(PresetSettingsNames.AutoTestSelectedEar, out Ear selectedEar);
            SelectedEar = selectedEar;
            descryptor.PresetSettingsDescryptor.TryGetPropertyValue(PresetSettingsNames.AutoTestStepLevel, out StepLevel stepLevel);
            StepLevel = stepLevel;
            descryptor.PresetSettingsDescryptor.TryGetPropertyValue(PresetSettingsNames.AutoTestShowTestedFrequency, out bool showTestedFrequency);
            ShowTestedFrequency = showTestedFrequency;
            descryptor.PresetSettingsDescryptor.TryGetPropertyValue(PresetSettingsNames.AutoTestFrequencyRepeatNumber, out RepeatIfFailCounter frequencyRepeatNumber);
            FrequencyRepeatNumber = frequencyRepeatNumber;
            descryptor.PresetSettingsDescryptor.TryGetPropertyValue(PresetSettingsNames.AutoTestStopTestOnNoResponse, out bool stopTestOnNoResponse);
            StopTestOnNoResponse = stopTestOnNoResponse;
            descryptor.PresetSettingsDescryptor.TryGetPropertyValue(PresetSettingsNames.AutoTestMaximumTestLevel, out short maximumTestLevel);
            // A read of 0 becomes DefaultMaximumTestLevel: a lookup yielding 0 gives 60, while a
            // stored 80 stays 80, so this assignment never sets 0.
            MaximumTestLevel = maximumTestLevel == 0 ? DefaultMaximumTestLevel : maximumTestLevel;
            descryptor.PresetSettingsDescryptor.TryGetPropertyValue(PresetSettingsNames.AutoTestSimpleResultsPassCount, out int simpleResultsPassCount);
            SimpleResultsPassCount = simpleResultsPassCount;
            descryptor.PresetSettingsDescryptor.TryGetPropertyValue(PresetSettingsNames.AutoTestPulseTone, out bool pulseTone);
            PulseTone = pulseTone;
        }
    }
}
