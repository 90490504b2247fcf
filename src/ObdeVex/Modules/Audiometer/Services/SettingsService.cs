/*
 * Gives the audiometer module a typed view of its stored user settings and keeps the two in step.
 * The internal constructor reads each stored value into a field. Along the way it parses enum
 * names, turns norm-curve strings into NormCurvesCollection objects and checks the NIHL and PHL
 * license features. After that, each property setter updates its field and, when a Settings object
 * is attached, writes the matching stored value in the same shape the constructor reads back. Save
 * then persists those values. Two getters also combine the stored preference with the current
 * license state.
 */
using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Modules.Audiometer.Models;
using ObdeVex.Modules.Audiometer.Properties;
using ObdeVex.Model.Audiometry;
using ObdeVex.Modules.Audiometer.ViewModels;
using System.Collections.Generic;
using Bralera.Common.Licensing.Model;
using Bralera.Common.Licensing.Providers;
using System;
using System.ComponentModel;

namespace ObdeVex.Modules.Audiometer.Services
{
    /// <summary>
    /// Mirrors the persisted Settings in fields. Each setter writes through to settings only when
    /// the value changes and settings is present; nothing reaches storage until Save is called.
    /// </summary>
    public class SettingsService
    {
        /// <summary>
        /// Enum-typed fields hold parsed values, while the matching Settings members are strings
        /// holding the member name, so every read and write of these goes through Enum.TryParse or
        /// ToString.
        /// </summary>
        private Audiobands audiobands;
        private AudiogramLayout audiogramLayout;
        private DateTime calibrationReminderDate;
        private bool decibelScaleImagesVisible;
        private PresenterMode devicePresenterMode;
        private WaveType deviceWaveType;
        private NormCurvesCollection ffNormMultiSyllabic;
        private NormCurvesCollection ffNormSingleSyllabic;
        private IconSets iconsSet;
        /// <summary>
        /// Set only by CheckFeatures, so it stays false when no license provider was given or its
        /// LicenseInfo has never been non-null; IsNIHLVisible then always reads false.
        /// </summary>
        private bool isNIHLLicensed;
        private bool isNIHLVisible;
        private bool isHSEVisible;
        /// <summary>
        /// Also written only by CheckFeatures; while it is false, PhlCalculationEnabled reads false
        /// whatever the stored preference is.
        /// </summary>
        private bool isPHLLicensed;
        private bool isTouchControlVisible;
        /// <summary>
        /// Null with the parameterless constructor or when the internal constructor gets a null
        /// provider; CheckFeatures is only reachable when this is non-null.
        /// </summary>
        private ILicenseProvider licenseProvider;
        private bool multiSyllabicNormsVisible;
        private bool normativeRegionsVisible;
        /// <summary>
        /// Obtained once in the internal constructor and reused by all four norm setters; settings
        /// is non-null only on that path, so the setters never reach this field while it is null.
        /// </summary>
        private TypeConverter normCurvesConverter;
        private bool oshaAgeCorrection;
        private bool oshaEmployment;
        private bool phlCalculationEnabled;
        private NormCurvesCollection phoneNormMultiSyllabic;
        private NormCurvesCollection phoneNormSingleSyllabic;
        private bool printoutAudiobandsVisible;
        private bool printoutMultiSyllabicNormsVisible;
        private bool printoutSingleSyllabicNormsVisible;
        private bool printoutSpeechBananaVisible;
        /// <summary>
        /// Backs ProhibitNotCalibrated, whose name differs from this field's name.
        /// </summary>
        private bool prohibitNonCalibrated;
        private int[] ptaFrequencies;
        /// <summary>
        /// Null unless the internal constructor ran; every setter checks it before writing through.
        /// </summary>
        private Settings settings;
        private bool show50PercentDiscriminaitonLine;
        private bool showBands;
        private bool showCalibrationReminder;
        private bool showExtendedRangeNotification;
        private bool showPredictive;
        private bool simpleDisplay;
        private bool singleSyllabicNormsVisible;
        private bool speechBananaVisible;
        /// <summary>
        /// The list reference is fixed at construction, and the PresentedNorms property hands out
        /// this same instance.
        /// </summary>
        private readonly IList<Tuple<Syllabication, NormTypes>> presentedNorms = new List<Tuple<Syllabication, NormTypes>>();

        /// <summary>
        /// With this constructor settings stays null, so setters change only the fields and Save
        /// cannot be used.
        /// </summary>
        public SettingsService()
        {
        }

        public Audiobands Audiobands
        {
            get
            {
                return this.audiobands;
            }
            set
            {
                // When the new value equals the current one, neither the field nor settings is
                // touched, so setting Audiobands twice to the same member causes a single stored
                // write.
                if (this.audiobands != value)
                {
                    this.audiobands = value;
                    if (this.settings != null)
                    {
                        // Enum values are stored by name, and the internal constructor parses them
                        // back with Enum.TryParse.
                        this.settings.Audiobands = value.ToString();
                    }
                }
            }
        }

        public AudiogramLayout AudiogramLayout
        {
            get
            {
                return this.audiogramLayout;
            }
            set
            {
                if (this.audiogramLayout != value)
                {
                    this.audiogramLayout = value;
                    if (this.settings != null)
                    {
                        this.settings.AudiogramLayout = value.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the enum properties, this value is stored in its own type, with no string
        /// conversion.
        /// </summary>
        public DateTime CalibrationReminderDate
        {
            get
            {
                return this.calibrationReminderDate;
            }
            set
            {
                // DateTime equality compares ticks only, so a value that differs from the current
                // one only in its Kind is treated as unchanged and not written.
                if (this.calibrationReminderDate != value)
                {
                    this.calibrationReminderDate = value;
                    if (this.settings != null)
                    {
                        this.settings.CalibrationReminderDate = value;
                    }
                }
            }
        }

        public bool DecibelScaleImagesVisible
        {
            get
            {
                return this.decibelScaleImagesVisible;
            }
            set
            {
                if (this.decibelScaleImagesVisible != value)
                {
                    this.decibelScaleImagesVisible = value;
                    if (this.settings != null)
                    {
                        this.settings.DecibelScaleImagesVisible = value;
                    }
                }
            }
        }

        /// <summary>
        /// Stored by name like Audiobands; on load, an unparseable name falls back to
        /// PresenterMode.Presenter.
        /// </summary>
        public PresenterMode DevicePresenterMode
        {
            get
            {
                return this.devicePresenterMode;
            }
            set
            {
                if (this.devicePresenterMode != value)
                {
                    this.devicePresenterMode = value;
                    if (this.settings != null)
                    {
                        this.settings.DevicePresenterMode = value.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// The constructor falls back to WaveType.SineContinous when the stored name does not
        /// parse, matching the stored default name.
        /// </summary>
        public WaveType DeviceWaveType
        {
            get
            {
                return this.deviceWaveType;
            }
            set
            {
                if (this.deviceWaveType != value)
                {
                    this.deviceWaveType = value;
                    if (this.settings != null)
                    {
                        this.settings.DeviceWaveType = value.ToString();
                    }
                }
            }
        }

        public NormCurvesCollection FFNormMultiSyllabic
        {
            get
            {
                return this.ffNormMultiSyllabic;
            }
            set
            {
                if (this.ffNormMultiSyllabic != value)
                {
                    this.ffNormMultiSyllabic = value;
                    if (this.settings != null)
                    {
                        // Norm collections are stored as strings through the TypeConverter of
                        // NormCurvesCollection. normCurvesConverter is assigned only in the
                        // internal constructor.
                        this.settings.FFNormMultiSyllabic = this.normCurvesConverter.ConvertToString(value);
                    }
                }
            }
        }

        public NormCurvesCollection FFNormSingleSyllabic
        {
            get
            {
                return this.ffNormSingleSyllabic;
            }
            set
            {
                if (this.ffNormSingleSyllabic != value)
                {
                    this.ffNormSingleSyllabic = value;
                    if (this.settings != null)
                    {
                        this.settings.FFNormSingleSyllabic = this.normCurvesConverter.ConvertToString(value);
                    }
                }
            }
        }

        /// <summary>
        /// The constructor falls back to IconSets.ASHA when the stored name is missing or unknown.
        /// </summary>
        public IconSets IconsSet
        {
            get
            {
                return this.iconsSet;
            }
            set
            {
                if (this.iconsSet != value)
                {
                    this.iconsSet = value;
                    if (this.settings != null)
                    {
                        this.settings.IconsSet = value.ToString();
                    }
                }
            }
        }

        public bool IsNIHLVisible
        {
            // Reads true only when NIHL is both switched on and licensed. The setter stores the
            // user's choice alone, so the choice survives a license change.
            get => this.isNIHLVisible && this.isNIHLLicensed;
            set
            {
                // The comparison is against the raw field, not the gated getter. For example, with
                // NIHL unlicensed and the stored value true, the getter reads false, yet assigning
                // true changes nothing because the field is already true.
                if (this.isNIHLVisible != value)
                {
                    this.isNIHLVisible = value;
                    if (this.settings != null)
                    {
                        this.settings.IsNIHLVisible = value;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike IsNIHLVisible, this getter has no license gate and returns the stored choice
        /// directly.
        /// </summary>
        public bool IsHSEVisible
        {
            get => this.isHSEVisible;
            set
            {
                if (this.isHSEVisible != value)
                {
                    this.isHSEVisible = value;
                    if (this.settings != null)
                    {
                        this.settings.IsHSEVisible = value;
                    }
                }
            }
        }

        /// <summary>
        /// Plain write-through: the field mirrors the stored value with no conversion or gating.
        /// </summary>
        public bool IsTouchControlVisible
        {
            get
            {
                return this.isTouchControlVisible;
            }
            set
            {
                if (this.isTouchControlVisible != value)
                {
                    this.isTouchControlVisible = value;
                    if (this.settings != null)
                    {
                        this.settings.IsTouchControlVisible = value;
                    }
                }
            }
        }

        /// <summary>
        /// Filled at construction through this setter, so a stored true is written straight back to
        /// settings as true.
        /// </summary>
        public bool MultiSyllabicNormsVisible
        {
            get
            {
                return this.multiSyllabicNormsVisible;
            }
            set
            {
                if (this.multiSyllabicNormsVisible != value)
                {
                    this.multiSyllabicNormsVisible = value;
                    if (this.settings != null)
                    {
                        this.settings.MultiSyllabicNormsVisible = value;
                    }
                }
            }
        }

        public bool NormativeRegionsVisible
        {
            get
            {
                return this.normativeRegionsVisible;
            }
            set
            {
                if (this.normativeRegionsVisible != value)
                {
                    this.normativeRegionsVisible = value;
                    if (this.settings != null)
                    {
                        this.settings.NormativeRegionsVisible = value;
                    }
                }
            }
        }

        /// <summary>
        /// Loaded directly into the field by the constructor, so reading it at startup causes no
        /// write-back.
        /// </summary>
        public bool OshaAgeCorrection
        {
            get
            {
                return this.oshaAgeCorrection;
            }
            set
            {
                if (this.oshaAgeCorrection != value)
                {
                    this.oshaAgeCorrection = value;
                    if (this.settings != null)
                    {
                        this.settings.OshaAgeCorrection = value;
                    }
                }
            }
        }

        public bool OshaEmployment
        {
            get
            {
                return this.oshaEmployment;
            }
            set
            {
                if (this.oshaEmployment != value)
                {
                    this.oshaEmployment = value;
                    if (this.settings != null)
                    {
                        // The stored setting has a different name from this property:
                        // OshaEmploymentRelative.
                        this.settings.OshaEmploymentRelative = value;
                    }
                }
            }
        }

        public bool PhlCalculationEnabled
        {
            // Like IsNIHLVisible, this is gated by the PHL license while the stored preference
            // keeps the raw value.
            get => this.phlCalculationEnabled && this.isPHLLicensed;
            set
            {
                // As with NIHL, the comparison uses the raw field. With PHL unlicensed and the
                // stored value true, the getter reads false, and setting false stores false; a
                // later license with PHL then still reads false.
                if (this.phlCalculationEnabled != value)
                {
                    this.phlCalculationEnabled = value;
                    if (this.settings != null)
                    {
                        this.settings.PhlCalculationEnabled = value;
                    }
                }
            }
        }

        /// <summary>
        /// This property, PhoneNormSingleSyllabic and ProhibitNotCalibrated are the only virtual
        /// members here; an override that does not call base skips the field update and the
        /// write-through.
        /// </summary>
        public virtual NormCurvesCollection PhoneNormMultiSyllabic
        {
            get
            {
                return this.phoneNormMultiSyllabic;
            }
            set
            {
                if (this.phoneNormMultiSyllabic != value)
                {
                    this.phoneNormMultiSyllabic = value;
                    if (this.settings != null)
                    {
                        this.settings.PhoneNormMultiSyllabic = this.normCurvesConverter.ConvertToString(value);
                    }
                }
            }
        }

        public virtual NormCurvesCollection PhoneNormSingleSyllabic
        {
            get
            {
                return this.phoneNormSingleSyllabic;
            }
            set
            {
                if (this.phoneNormSingleSyllabic != value)
                {
                    this.phoneNormSingleSyllabic = value;
                    if (this.settings != null)
                    {
                        this.settings.PhoneNormSingleSyllabic = this.normCurvesConverter.ConvertToString(value);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the same list object each time, typed as IEnumerable so callers get no add or
        /// remove members through this property.
        /// </summary>
        public IEnumerable<Tuple<Syllabication, NormTypes>> PresentedNorms
        {
            get
            {
                return this.presentedNorms;
            }
        }

        /// <summary>
        /// The constructor assigns this field directly, so loading a stored true does not pass
        /// through this setter.
        /// </summary>
        public bool PrintoutAudiobandsVisible
        {
            get
            {
                return this.printoutAudiobandsVisible;
            }
            set
            {
                if (this.printoutAudiobandsVisible != value)
                {
                    this.printoutAudiobandsVisible = value;
                    if (this.settings != null)
                    {
                        this.settings.PrintoutAudiobandsVisible = value;
                    }
                }
            }
        }

        public bool PrintoutMultiSyllabicNormsVisible
        {
            get
            {
                return this.printoutMultiSyllabicNormsVisible;
            }
            set
            {
                if (this.printoutMultiSyllabicNormsVisible != value)
                {
                    this.printoutMultiSyllabicNormsVisible = value;
                    if (this.settings != null)
                    {
                        this.settings.PrintoutMultiSyllabicNormsVisible = value;
                    }
                }
            }
        }

        public bool PrintoutSingleSyllabicNormsVisible
        {
            get
            {
                return this.printoutSingleSyllabicNormsVisible;
            }
            set
            {
                if (this.printoutSingleSyllabicNormsVisible != value)
                {
                    this.printoutSingleSyllabicNormsVisible = value;
                    if (this.settings != null)
                    {
                        this.settings.PrintoutSingleSyllabicNormsVisible = value;
                    }
                }
            }
        }

        public bool PrintoutSpeechBananaVisible
        {
            get
            {
                return this.printoutSpeechBananaVisible;
            }
            set
            {
                if (this.printoutSpeechBananaVisible != value)
                {
                    this.printoutSpeechBananaVisible = value;
                    if (this.settings != null)
                    {
                        this.settings.PrintoutSpeechBananaVisible = value;
                    }
                }
            }
        }

        public virtual bool ProhibitNotCalibrated
        {
            get
            {
                return this.prohibitNonCalibrated;
            }
            set
            {
                if (this.prohibitNonCalibrated != value)
                {
                    this.prohibitNonCalibrated = value;
                    if (this.settings != null)
                    {
                        this.settings.ProhibitNotCalibrated = value;
                    }
                }
            }
        }

        /// <summary>
        /// The stored default holds the frequencies 500, 1000 and 2000; the constructor copies the
        /// stored array reference into the field directly.
        /// </summary>
        public int[] PtaFrequencies
        {
            get
            {
                return this.ptaFrequencies;
            }
            set
            {
                // Array values are compared by reference, so passing the same array back after
                // changing its contents is not written to settings.
                if (this.ptaFrequencies != value)
                {
                    this.ptaFrequencies = value;
                    if (this.settings != null)
                    {
                        this.settings.PtaFrequencies = value;
                    }
                }
            }
        }

        /// <summary>
        /// The property keeps the stored member's spelling, so both names must stay identical for
        /// the write-through to compile.
        /// </summary>
        public bool Show50PercentDiscriminaitonLine
        {
            get
            {
                return this.show50PercentDiscriminaitonLine;
            }
            set
            {
                if (this.show50PercentDiscriminaitonLine != value)
                {
                    this.show50PercentDiscriminaitonLine = value;
                    if (this.settings != null)
                    {
                        this.settings.Show50PercentDiscriminaitonLine = value;
                    }
                }
            }
        }

        public bool ShowBands
        {
            get
            {
                return this.showBands;
            }
            set
            {
                if (this.showBands != value)
                {
                    this.showBands = value;
                    if (this.settings != null)
                    {
                        this.settings.ShowBands = value;
                    }
                }
            }
        }

        /// <summary>
        /// The stored default is True, so on a fresh profile the constructor's setter call changes
        /// the field from false to true and writes true back.
        /// </summary>
        public bool ShowCalibrationReminder
        {
            get
            {
                return this.showCalibrationReminder;
            }
            set
            {
                if (this.showCalibrationReminder != value)
                {
                    this.showCalibrationReminder = value;
                    if (this.settings != null)
                    {
                        this.settings.ShowCalibrationReminder = value;
                    }
                }
            }
        }

        public bool ShowExtendedRangeNotification
        {
            get
            {
                return this.showExtendedRangeNotification;
            }
            set
            {
                if (this.showExtendedRangeNotification != value)
                {
                    this.showExtendedRangeNotification = value;
                    if (this.settings != null)
                    {
                        this.settings.ShowExtendedRangeNotification = value;
                    }
                }
            }
        }

        /// <summary>
        /// Loaded straight into the field by the constructor, like ShowBands and
        /// SpeechBananaVisible, so its setter is not used during loading.
        /// </summary>
        public bool ShowPredictive
        {
            get
            {
                return this.showPredictive;
            }
            set
            {
                if (this.showPredictive != value)
                {
                    this.showPredictive = value;
                    if (this.settings != null)
                    {
                        this.settings.ShowPredictive = value;
                    }
                }
            }
        }

        /// <summary>
        /// Loaded through this setter during construction; a stored false matches the field's
        /// default and writes nothing back.
        /// </summary>
        public bool SimpleDisplay
        {
            get
            {
                return this.simpleDisplay;
            }
            set
            {
                if (this.simpleDisplay != value)
                {
                    this.simpleDisplay = value;
                    if (this.settings != null)
                    {
                        this.settings.SimpleDisplay = value;
                    }
                }
            }
        }

        public bool SingleSyllabicNormsVisible
        {
            get
            {
                return this.singleSyllabicNormsVisible;
            }
            set
            {
                if (this.singleSyllabicNormsVisible != value)
                {
                    this.singleSyllabicNormsVisible = value;
                    if (this.settings != null)
                    {
                        this.settings.SingleSyllabicNormsVisible = value;
                    }
                }
            }
        }

        /// <summary>
        /// Direct field load in the constructor, so no write-back happens at startup.
        /// </summary>
        public bool SpeechBananaVisible
        {
            get
            {
                return this.speechBananaVisible;
            }
            set
            {
                if (this.speechBananaVisible != value)
                {
                    this.speechBananaVisible = value;
                    if (this.settings != null)
                    {
                        this.settings.SpeechBananaVisible = value;
                    }
                }
            }
        }

        /// <summary>
        /// Throws a NullReferenceException when the service was made with the parameterless
        /// constructor, because settings is then null.
        /// </summary>
        public void Save()
        {
            // Persists every value currently held by settings, including any values the
            // constructor's setter calls wrote back.
            this.settings.Save();
        }

        /// <summary>
        /// Loads every preference from settings. It subscribes to license changes so that the
        /// licensed flags follow the current license.
        /// </summary>
        internal SettingsService(Settings settings, ILicenseProvider licenseProvider)
        {
            // Assigned first so that every setter called later in this constructor sees a non-null
            // settings and writes through.
            this.settings = settings;
            if (licenseProvider != null)
            {
                // Stored before subscribing, because CheckFeatures reads LicenseInfo through this
                // field whenever the provider raises LicenseChanged.
                this.licenseProvider = licenseProvider;
                // Delegate.Combine appends to any handlers already on the LicenseChanged field
                // instead of replacing them.
                licenseProvider.LicenseChanged = (Action)Delegate.Combine(licenseProvider.LicenseChanged, new Action(this.CheckFeatures));
                // With no license info yet, both licensed flags stay false until the provider
                // invokes LicenseChanged after info becomes available.
                if (licenseProvider.LicenseInfo != null)
                {
                    this.CheckFeatures();
                }
            }

            // A missing or unknown stored name falls back to a fixed default instead of throwing.
            if (!Enum.TryParse(settings.Audiobands, out this.audiobands))
            {
                this.audiobands = Audiobands.None;
            }

            // This Enum.TryParse overload is case-sensitive, and a numeric string parses
            // successfully even if no member has that value.
            if (!Enum.TryParse(settings.AudiogramLayout, out this.audiogramLayout))
            {
                this.audiogramLayout = AudiogramLayout.LeftEarOnLeftSide;
            }

            if (!Enum.TryParse(settings.IconsSet, out this.iconsSet))
            {
                this.iconsSet = IconSets.ASHA;
            }

            if (!Enum.TryParse(settings.DevicePresenterMode, out this.devicePresenterMode))
            {
                this.devicePresenterMode = PresenterMode.Presenter;
            }

            if (!Enum.TryParse(settings.DeviceWaveType, out this.deviceWaveType))
            {
                this.deviceWaveType = WaveType.SineContinous;
            }

            // These direct field loads bypass the setters, so nothing is written back to settings
            // for them.
            this.oshaAgeCorrection = settings.OshaAgeCorrection;
            this.ptaFrequencies = settings.PtaFrequencies;
            this.oshaEmployment = settings.OshaEmploymentRelative;
            this.showBands = settings.ShowBands;
            this.showPredictive = settings.ShowPredictive;
            this.speechBananaVisible = settings.SpeechBananaVisible;
            this.decibelScaleImagesVisible = settings.DecibelScaleImagesVisible;
            this.phlCalculationEnabled = settings.PhlCalculationEnabled;
            // Must come before the four conversions below and before any norm setter writes
            // through.
            this.normCurvesConverter = TypeDescriptor.GetConverter(typeof(NormCurvesCollection));
            // The result is cast to NormCurvesCollection, so a converter that returns another type
            // would throw InvalidCastException here.
            this.phoneNormSingleSyllabic = (NormCurvesCollection)this.normCurvesConverter.ConvertFromString(settings.PhoneNormSingleSyllabic);
            this.phoneNormMultiSyllabic = (NormCurvesCollection)this.normCurvesConverter.ConvertFromString(settings.PhoneNormMultiSyllabic);
            this.ffNormSingleSyllabic = (NormCurvesCollection)this.normCurvesConverter.ConvertFromString(settings.FFNormSingleSyllabic);
            this.ffNormMultiSyllabic = (NormCurvesCollection)this.normCurvesConverter.ConvertFromString(settings.FFNormMultiSyllabic);
            // From here on values go through the property setters, which write the same value
            // straight back to settings. The earlier lines assign the fields directly.
            this.MultiSyllabicNormsVisible = settings.MultiSyllabicNormsVisible;
            // Each setter writes back only when the stored value differs from the field's default:
            // a stored true moves the field from false and is written back, while a stored false
            // leaves both untouched.
            this.SingleSyllabicNormsVisible = settings.SingleSyllabicNormsVisible;
            this.ShowExtendedRangeNotification = settings.ShowExtendedRangeNotification;
            this.ShowCalibrationReminder = settings.ShowCalibrationReminder;
            this.Show50PercentDiscriminaitonLine = settings.Show50PercentDiscriminaitonLine;
            this.ProhibitNotCalibrated = settings.ProhibitNotCalibrated;
            // The field starts at default(DateTime), so any stored date other than that is written
            // back through the setter.
            this.CalibrationReminderDate = settings.CalibrationReminderDate;
            // Stores the raw preference. The getter still combines it with the license result from
            // CheckFeatures above.
            this.IsNIHLVisible = settings.IsNIHLVisible;
            this.IsHSEVisible = settings.IsHSEVisible;
            this.SimpleDisplay = settings.SimpleDisplay;
            this.NormativeRegionsVisible = settings.NormativeRegionsVisible;
            this.IsTouchControlVisible = settings.IsTouchControlVisible;
            // The four printout flags return to direct field loads, so unlike the lines above they
            // cause no write-back.
            this.printoutAudiobandsVisible = settings.PrintoutAudiobandsVisible;
            this.printoutSpeechBananaVisible = settings.PrintoutSpeechBananaVisible;
            this.printoutSingleSyllabicNormsVisible = settings.PrintoutSingleSyllabicNormsVisible;
            this.printoutMultiSyllabicNormsVisible = settings.PrintoutMultiSyllabicNormsVisible;
        }

        /// <summary>
        /// Re-reads both licensed features. When LicenseInfo is null the previous flags are left
        /// unchanged.
        /// </summary>
        private void CheckFeatures()
        {
            // Runs both at construction and on every LicenseChanged call; each instance built with
            // a provider adds its own handler, so each one re-reads its flags.
            if (this.licenseProvider.LicenseInfo != null)
            {
                // The second output of IsFeatureActive is discarded; only the boolean result sets
                // the flag.
                this.isNIHLLicensed = this.licenseProvider.LicenseInfo.IsFeatureActive(FeatureNames.NIHL, out var _);
                this.isPHLLicensed = this.licenseProvider.LicenseInfo.IsFeatureActive(FeatureNames.PHL, out var _);
            }
        }
    }
}
