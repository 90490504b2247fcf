/*
 * Exposes the automatic-test settings as typed properties that read and write straight through to
 * a shared Settings object, casting stored ints to and from enums. The frequency list is handled
 * differently: it is parsed from JSON once at construction, falls back to defaults when a
 * JsonException is thrown, and lives only in memory until Save serializes it back. Save then
 * persists the whole Settings object and raises SettingsChanged. An optional license provider
 * controls whether a stored Bekesy test type is reported as is or downgraded.
 */
using System;
using System.Text.Json;
using Bralera.Common.Licensing.Model;
using Bralera.Common.Licensing.Providers;
using ObdeVex.AutoTestTools;
using ObdeVex.AutoTestTools.Enums;
using ObdeVex.AutoTestTools.Services;
using ObdeVex.Domain;
using ObdeVex.Model.Audiometry;
using ObdeVex.Modules.Audiometer.Properties;

namespace ObdeVex.Modules.Audiometer.Services
{
    
    
    public class AutoTestSettingService : IAutoTestSettingService
    {
        /// <summary>
        /// Starts false and is refreshed by CheckFeatures at construction and on every
        /// LicenseChanged, so without a license provider Bekesy is never reported as the selected
        /// test type.
        /// </summary>
        private bool isBekesyFeatureLicensed;
        private ILicenseProvider licenseProvider;
        private Settings settings;

        /// <summary>
        /// Bounds used only by the MaximumTestLevel getter: a stored level below the minimum is
        /// reported as the maximum.
        /// </summary>
        private int maximumTestLevelMinValue = 20;
        private int maximumTestLevelMaxValue = 100;

        internal AutoTestSettingService(Settings settings, ILicenseProvider licenseProvider)
        {
            this.settings = settings;
            
            if (licenseProvider != null)
            {
                this.licenseProvider = licenseProvider;
                // Subscribing before the first check means later license changes also update the
                // Bekesy flag, not just the one present at construction.
                this.licenseProvider.LicenseChanged += CheckFeatures;
                if (this.licenseProvider.LicenseInfo != null)
                {
                    this.CheckFeatures();
                }
            }

            try
            {
                // Edits to the returned array stay in memory; they reach Settings only when Save
                // reserializes them.
                this.Frequencies = JsonSerializer.Deserialize<FrequencySetting[]>(settings.AutoTestFrequencies);
            }
            catch (JsonException)
            {
                // Malformed stored JSON is replaced by the default frequency set, and that default
                // is written back on the next Save.
                this.Frequencies = FrequencySetting.GetDefaultSettings();
            }

        }
        public event EventHandler SettingsChanged;

        public double AcceptableNoiseLimit
        {
            get => this.settings.AcceptableNoiseLimit;
            set => this.settings.AcceptableNoiseLimit = value;
        }

        public bool AcceptableNoisePauseEnabled
        {
            get => this.settings.AcceptableNoisePause;
            set => this.settings.AcceptableNoisePause = value;
        }

        public FrequencySetting[] Frequencies { get; set; }

        public RepeatIfFailCounter FrequencyRepeatNumber
        {
            get => (RepeatIfFailCounter)this.settings.FrequencyRepeatNumber;
            set => this.settings.FrequencyRepeatNumber = (int)value;
        }

        public short MinimalThreshold
        {
            get => this.settings.MinimalThreshold;
            set => this.settings.MinimalThreshold = value;
        }

        public int PeaksAndValleys
        {
            get => this.settings.PeaksAndValleys;
            set => this.settings.PeaksAndValleys = value;
        }

        public bool Retesting1kHz
        {
            get => this.settings.Retesting1kHz;
            set => this.settings.Retesting1kHz = value;
        }

        public int Reversals
        {
            get => this.settings.Reversals;
            set => this.settings.Reversals = value;
        }

        public Ear SelectedEar
        {
            get => (Ear)this.settings.SelectedEar;
            set => this.settings.SelectedEar = (int)value;
        }

        public AudiogramTestType SelectedTestType
        {
            get
            {
                var testType = (AudiogramTestType)this.settings.SelectedTestType;
              
                // Only the reported value is downgraded; the stored int keeps Bekesy, so the
                // getter returns Bekesy again once the feature becomes licensed.
                if (testType == AudiogramTestType.Bekesy && !this.isBekesyFeatureLicensed)
                {
                    testType = AudiogramTestType.Computer;
                }

                return testType;
            }

            // The setter stores any value, including Bekesy while it is unlicensed; the getter is
            // where the license is enforced.
            set => this.settings.SelectedTestType = (int)value;
        }

        public bool ShowTestedFrequency
        {
            get => this.settings.ShowTestedFrequency;
            set => this.settings.ShowTestedFrequency = value;
        }

        public int SimpleResultsPassCount
        {
            get => this.settings.SimpleResultsPassCount;
            set => this.settings.SimpleResultsPassCount = value;
        }

        public StepLevel StepLevel
        {
            get => (StepLevel)this.settings.StepLevel;
            set => this.settings.StepLevel = (int)value;
        }

        public bool StopTestOnNoResponse
        {
            get => this.settings.StopTestOnNoResponse;
            set => this.settings.StopTestOnNoResponse = value;
        }

        public short TestStartingLevel
        {
            get => this.settings.TestStartingLevel;
            set => this.settings.TestStartingLevel = value;
        }

        public WHTestMethod WHTestMethod
        {
            get => (WHTestMethod)this.settings.WHTestMethod;
            set => this.settings.WHTestMethod = (int)value;
        }

        public AcceptableNoiseLevels AcceptableNoiseLevel
        {
            get => (AcceptableNoiseLevels)this.settings.AcceptableNoiseLevel;
            set => this.settings.AcceptableNoiseLevel = (int)value;
        }

        public bool PulseTone
        {
            get => this.settings.PulseTone;
            set => this.settings.PulseTone = value;
        }

        public short MaximumTestLevel
        {
            // Worked values: a stored 0 or 19 reads as 100, a stored 20 reads as 20, and a stored
            // 85 reads as 85.
            get => this.settings.MaximumTestLevel < this.maximumTestLevelMinValue ? (short)this.maximumTestLevelMaxValue : this.settings.MaximumTestLevel;
            set => this.settings.MaximumTestLevel = value;
        }

        public void Save()
        {
            // The frequency list is serialized first so the single settings.Save call persists it
            // together with the direct-write properties.
            string frequencies = JsonSerializer.Serialize(this.Frequencies);
            this.settings.AutoTestFrequencies = frequencies;
            this.settings.Save();

            // Listeners are notified only after the settings have been saved.
            SettingsChanged?.Invoke(this, EventArgs.Empty);
        }

        private void CheckFeatures()
        {
            // When LicenseInfo is null, the flag keeps its previous value instead of being reset.
            if (this.licenseProvider.LicenseInfo != null)
            {
                this.isBekesyFeatureLicensed = this.licenseProvider.LicenseInfo.IsFeatureActive(FeatureNames.Bekesy, out Feature result);
            }
        }
    }
}
