/*
 * Backs a settings tab for audiometry display and OSHA options. The constructor reads the current
 * values from SettingsService into bindable properties. When SettingsSaveEvent is published, the
 * values are written back, icon-set and audioband change events are published, and the settings
 * are persisted. The NIHL and PHL licensed flags come from the license provider, both at load time
 * and on each LicenseChanged. OshaEmployment is shown as the inverse of the stored value and
 * inverted again on save, so an unchanged value round-trips as it was.
 */
using System;
using System.Collections.Generic;
using Bralera.Common.Licensing.Model;
using Bralera.Common.Licensing.Providers;
using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Modules.Audiometer.Events;
using ObdeVex.Modules.Audiometer.Services;
using ObdeVex.Modules.Common.Events;
using Prism.Events;
using Prism.Mvvm;

namespace ObdeVex.Modules.Audiometer.ViewModels {
    /// <summary>
    /// Common Audiometry Settings tab view model.
    /// </summary>
    public class CommonAudiometrySettingsViewModel : BindableBase {
        /// <summary>
        /// Assigned only when the constructor gets a non-null aggregator, and only in that case is
        /// SaveSettings subscribed, so SaveSettings always runs with this field set.
        /// </summary>
        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// Read by CheckFeatures, which is also attached to the provider's LicenseChanged event, so
        /// the licensed flags can change after construction.
        /// </summary>
        private readonly ILicenseProvider licenseProvider;
        private readonly SettingsService settings;
        /// <summary>
        /// Backing fields start at their defaults and are filled by LoadSettings; with a null
        /// SettingsService they keep those defaults.
        /// </summary>
        private Audiobands _audiobands;
        private AudiogramLayout _audiogramLayout;
        private bool _categorisationAvailable;
        private IconSets _iconsSet;
        private bool _isNIHLLicensed;
        private bool _isNIHLVisible;
        private bool _isPHLLicensed;
        private bool _isHSEVisible;
        private bool _oshaAgeCorrection;
        private bool _oshaEmployment;
        private bool _phlCalculationEnabled;
        private string _selectedCategory;
        private bool _showBands;
        private bool _showPredictive;
        private string _title;
        /// <summary>
        /// Starts empty; the constructor fills it with three fixed entries, in the order None, HSE,
        /// OSHA.
        /// </summary>
        private List<string> _categories = new List<string>();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="settings">Instance of SettingsService.</param>
        /// <param name="eventAggregator">Instance of IEventAggregator.</param>
        /// <param name="licenseProvider">Instance of ILicenseProvider.</param>
        public CommonAudiometrySettingsViewModel(SettingsService settings, IEventAggregator eventAggregator, ILicenseProvider licenseProvider) {
            Title = I18nResources.Properties.Resources.Tone;
            _categories.Add("None");
            _categories.Add("HSE");
            _categories.Add("OSHA");
            // The services must be stored before LoadSettings runs, because it reads both of them.
            this.settings = settings;
            this.licenseProvider = licenseProvider;

            if (eventAggregator != null) {
                this.eventAggregator = eventAggregator;
                // Saving is driven from outside: whoever publishes SettingsSaveEvent makes this
                // tab write its values back.
                eventAggregator.GetEvent<SettingsSaveEvent>().Subscribe(SaveSettings);
            }
            // Runs last so that settings and licenseProvider are already assigned.
            LoadSettings();
        }

        /// <summary>
        /// Audiobands value.
        /// </summary>
        public Audiobands Audiobands {
            get {
                return _audiobands;
            }
            set {
                SetProperty(ref _audiobands, value);
            }
        }

        /// <summary>
        /// Audiogram layout value.
        /// </summary>
        public AudiogramLayout AudiogramLayout {
            get {
                return _audiogramLayout;
            }
            set {
                SetProperty(ref _audiogramLayout, value);
            }
        }

        /// <summary>
        /// Categories value.
        /// </summary>
        public List<string> Categories {
            get {
                return _categories;
            }
            set {
                SetProperty(ref _categories, value);
            }
        }

        /// <summary>
        /// CategorisationAvailable value.
        /// </summary>
        public bool CategorisationAvailable {
            get {
                return _categorisationAvailable;
            }
            set {
                SetProperty(ref _categorisationAvailable, value);
            }
        }

        /// <summary>
        /// IconsSet value.
        /// </summary>
        public IconSets IconsSet {
            get {
                return _iconsSet;
            }
            set {
                SetProperty(ref _iconsSet, value);
            }
        }

        /// <summary>
        /// IsNIHLLicensed value.
        /// </summary>
        public bool IsNIHLLicensed {
            get {
                return _isNIHLLicensed;
            }
            set {
                SetProperty(ref _isNIHLLicensed, value);
            }
        }

        /// <summary>
        /// IsNIHLVisible value.
        /// </summary>
        public bool IsNIHLVisible {
            get {
                return _isNIHLVisible;
            }
            set {
                SetProperty(ref _isNIHLVisible, value);
            }
        }

        /// <summary>
        /// IsHSEVisible value.
        /// </summary>
        public bool IsHSEVisible {
            get {
                return _isHSEVisible;
            }
            set {
                SetProperty(ref _isHSEVisible, value);
            }
        }

        /// <summary>
        /// IsPHLLicensed value.
        /// </summary>
        public bool IsPHLLicensed {
            get {
                return _isPHLLicensed;
            }
            set {
                SetProperty(ref _isPHLLicensed, value);
            }
        }

        /// <summary>
        /// OshaAgeCorrection value.
        /// </summary>
        public bool OshaAgeCorrection {
            get {
                return _oshaAgeCorrection;
            }
            set {
                SetProperty(ref _oshaAgeCorrection, value);
            }
        }

        /// <summary>
        /// OshaEmployment value.
        /// </summary>
        public bool OshaEmployment {
            get {
                return _oshaEmployment;
            }
            set {
                SetProperty(ref _oshaEmployment, value);
            }
        }

        /// <summary>
        /// PhlCalculationEnabled value.
        /// </summary>
        public bool PhlCalculationEnabled {
            get {
                return _phlCalculationEnabled;
            }
            set {
                SetProperty(ref _phlCalculationEnabled, value);
            }
        }

        /// <summary>
        /// SelectedCategory value.
        /// </summary>
        public string SelectedCategory {
            get {
                return _selectedCategory;
            }
            set {
                SetProperty(ref _selectedCategory, value);
            }
        }

        /// <summary>
        /// ShowBands value.
        /// </summary>
        public bool ShowBands {
            get {
                return _showBands;
            }
            set {
                SetProperty(ref _showBands, value);
            }
        }

        /// <summary>
        /// ShowPredictive value.
        /// </summary>
        public bool ShowPredictive {
            get {
                return _showPredictive;
            }
            set {
                SetProperty(ref _showPredictive, value);
            }
        }

        /// <summary>
        /// Tab title.
        /// </summary>
        public string Title {
            get {
                return _title;
            }
            set {
                SetProperty(ref _title, value);
            }
        }

        /// <summary>
        /// Asks the current license whether the NIHL and PHL features are active and discards the
        /// out value. If LicenseInfo is null, both flags keep their previous values rather than
        /// being reset.
        /// </summary>
        private void CheckFeatures() {
            if (licenseProvider.LicenseInfo != null) {
                IsNIHLLicensed = licenseProvider.LicenseInfo.IsFeatureActive(FeatureNames.NIHL, out _);
                IsPHLLicensed = licenseProvider.LicenseInfo.IsFeatureActive(FeatureNames.PHL, out _);
            }
        }

        /// <summary>
        /// Does nothing when settings is null; in that case it also never hooks LicenseChanged.
        /// </summary>
        private void LoadSettings() {
            if (settings != null) {
                AudiogramLayout = settings.AudiogramLayout;
                OshaAgeCorrection = settings.OshaAgeCorrection;
                // Stored inverted: a stored true is shown as false. SaveSettings applies the same
                // negation, so the value returns to its original form.
                OshaEmployment = !settings.OshaEmployment;
                ShowBands = settings.ShowBands;
                ShowPredictive = settings.ShowPredictive;
                // Forced to false on each load rather than read from settings.
                CategorisationAvailable = false;
                IconsSet = settings.IconsSet;
                Audiobands = settings.Audiobands;
                PhlCalculationEnabled = settings.PhlCalculationEnabled;
                IsNIHLVisible = settings.IsNIHLVisible;
                IsHSEVisible = settings.IsHSEVisible;

                if (licenseProvider != null) {
                    // Hooked so that a later license change re-evaluates the licensed flags
                    // without reloading the other settings.
                    licenseProvider.LicenseChanged += CheckFeatures;
                    if (licenseProvider.LicenseInfo != null) {
                        // The initial check runs only when a license is already present; otherwise
                        // the flags wait for the first LicenseChanged.
                        CheckFeatures();
                    }
                }
            }
        }

        /// <summary>
        /// Writes back the editable display values. Title, Categories, SelectedCategory,
        /// CategorisationAvailable and the licensed flags are not persisted.
        /// </summary>
        private void SaveSettings() {
            settings.AudiogramLayout = AudiogramLayout;
            settings.PhlCalculationEnabled = PhlCalculationEnabled;
            settings.IsNIHLVisible = IsNIHLVisible;
            settings.IsHSEVisible = IsHSEVisible;
            settings.OshaAgeCorrection = OshaAgeCorrection;
            // Undoes the negation applied in LoadSettings. For example, an unchanged display value
            // of false is stored as true again.
            settings.OshaEmployment = !OshaEmployment;
            settings.ShowBands = ShowBands;
            settings.ShowPredictive = ShowPredictive;
            settings.Audiobands = Audiobands;
            settings.IconsSet = IconsSet;

            // Published after the settings fields are updated but before Save, so listeners that
            // read SettingsService already see the new values.
            eventAggregator.GetEvent<IconsSetChanged>().Publish(_iconsSet);
            eventAggregator.GetEvent<AudiobandsChanged>().Publish(_audiobands);

            // Persists last, after all fields are copied and both events are published.
            settings.Save();
        }
    }
}
