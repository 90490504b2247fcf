namespace ObdeVex.Modules.Audiometer.Properties {
    
    
    /// <summary>
    /// The audiometer module's user settings (tone, speech, device, calibration, auto-test and the
    /// legacy PC850 test options), written from the members its code reads and writes.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.2.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("WhoNormativesLayer")]
        public string Audiobands {
            get {
                return ((string)(this["Audiobands"]));
            }
            set {
                this["Audiobands"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("LeftEarOnLeftSide")]
        public string AudiogramLayout {
            get {
                return ((string)(this["AudiogramLayout"]));
            }
            set {
                this["AudiogramLayout"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASHA")]
        public string IconsSet {
            get {
                return ((string)(this["IconsSet"]));
            }
            set {
                this["IconsSet"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Presenter")]
        public string DevicePresenterMode {
            get {
                return ((string)(this["DevicePresenterMode"]));
            }
            set {
                this["DevicePresenterMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SineContinous")]
        public string DeviceWaveType {
            get {
                return ((string)(this["DeviceWaveType"]));
            }
            set {
                this["DeviceWaveType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string FFNormMultiSyllabic {
            get {
                return ((string)(this["FFNormMultiSyllabic"]));
            }
            set {
                this["FFNormMultiSyllabic"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string FFNormSingleSyllabic {
            get {
                return ((string)(this["FFNormSingleSyllabic"]));
            }
            set {
                this["FFNormSingleSyllabic"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PhoneNormMultiSyllabic {
            get {
                return ((string)(this["PhoneNormMultiSyllabic"]));
            }
            set {
                this["PhoneNormMultiSyllabic"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PhoneNormSingleSyllabic {
            get {
                return ((string)(this["PhoneNormSingleSyllabic"]));
            }
            set {
                this["PhoneNormSingleSyllabic"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2000-01-01")]
        public global::System.DateTime CalibrationReminderDate {
            get {
                return ((global::System.DateTime)(this["CalibrationReminderDate"]));
            }
            set {
                this["CalibrationReminderDate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfInt xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <int>500</int>\r\n  <int>1000</int>\r\n  <int>2000</int>\r\n</ArrayOfInt>")]
        public int[] PtaFrequencies {
            get {
                return ((int[])(this["PtaFrequencies"]));
            }
            set {
                this["PtaFrequencies"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DecibelScaleImagesVisible {
            get {
                return ((bool)(this["DecibelScaleImagesVisible"]));
            }
            set {
                this["DecibelScaleImagesVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsNIHLVisible {
            get {
                return ((bool)(this["IsNIHLVisible"]));
            }
            set {
                this["IsNIHLVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsHSEVisible {
            get {
                return ((bool)(this["IsHSEVisible"]));
            }
            set {
                this["IsHSEVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsTouchControlVisible {
            get {
                return ((bool)(this["IsTouchControlVisible"]));
            }
            set {
                this["IsTouchControlVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MultiSyllabicNormsVisible {
            get {
                return ((bool)(this["MultiSyllabicNormsVisible"]));
            }
            set {
                this["MultiSyllabicNormsVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool NormativeRegionsVisible {
            get {
                return ((bool)(this["NormativeRegionsVisible"]));
            }
            set {
                this["NormativeRegionsVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool OshaAgeCorrection {
            get {
                return ((bool)(this["OshaAgeCorrection"]));
            }
            set {
                this["OshaAgeCorrection"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool OshaEmploymentRelative {
            get {
                return ((bool)(this["OshaEmploymentRelative"]));
            }
            set {
                this["OshaEmploymentRelative"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PhlCalculationEnabled {
            get {
                return ((bool)(this["PhlCalculationEnabled"]));
            }
            set {
                this["PhlCalculationEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PrintoutAudiobandsVisible {
            get {
                return ((bool)(this["PrintoutAudiobandsVisible"]));
            }
            set {
                this["PrintoutAudiobandsVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PrintoutMultiSyllabicNormsVisible {
            get {
                return ((bool)(this["PrintoutMultiSyllabicNormsVisible"]));
            }
            set {
                this["PrintoutMultiSyllabicNormsVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PrintoutSingleSyllabicNormsVisible {
            get {
                return ((bool)(this["PrintoutSingleSyllabicNormsVisible"]));
            }
            set {
                this["PrintoutSingleSyllabicNormsVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PrintoutSpeechBananaVisible {
            get {
                return ((bool)(this["PrintoutSpeechBananaVisible"]));
            }
            set {
                this["PrintoutSpeechBananaVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ProhibitNotCalibrated {
            get {
                return ((bool)(this["ProhibitNotCalibrated"]));
            }
            set {
                this["ProhibitNotCalibrated"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Show50PercentDiscriminaitonLine {
            get {
                return ((bool)(this["Show50PercentDiscriminaitonLine"]));
            }
            set {
                this["Show50PercentDiscriminaitonLine"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowBands {
            get {
                return ((bool)(this["ShowBands"]));
            }
            set {
                this["ShowBands"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowCalibrationReminder {
            get {
                return ((bool)(this["ShowCalibrationReminder"]));
            }
            set {
                this["ShowCalibrationReminder"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowExtendedRangeNotification {
            get {
                return ((bool)(this["ShowExtendedRangeNotification"]));
            }
            set {
                this["ShowExtendedRangeNotification"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowPredictive {
            get {
                return ((bool)(this["ShowPredictive"]));
            }
            set {
                this["ShowPredictive"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SimpleDisplay {
            get {
                return ((bool)(this["SimpleDisplay"]));
            }
            set {
                this["SimpleDisplay"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SingleSyllabicNormsVisible {
            get {
                return ((bool)(this["SingleSyllabicNormsVisible"]));
            }
            set {
                this["SingleSyllabicNormsVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SpeechBananaVisible {
            get {
                return ((bool)(this["SpeechBananaVisible"]));
            }
            set {
                this["SpeechBananaVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AutoTestFrequencies {
            get {
                return ((string)(this["AutoTestFrequencies"]));
            }
            set {
                this["AutoTestFrequencies"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double AcceptableNoiseLimit {
            get {
                return ((double)(this["AcceptableNoiseLimit"]));
            }
            set {
                this["AcceptableNoiseLimit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AcceptableNoisePause {
            get {
                return ((bool)(this["AcceptableNoisePause"]));
            }
            set {
                this["AcceptableNoisePause"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("11")]
        public int AcceptableNoiseLevel {
            get {
                return ((int)(this["AcceptableNoiseLevel"]));
            }
            set {
                this["AcceptableNoiseLevel"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int FrequencyRepeatNumber {
            get {
                return ((int)(this["FrequencyRepeatNumber"]));
            }
            set {
                this["FrequencyRepeatNumber"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public short MaximumTestLevel {
            get {
                return ((short)(this["MaximumTestLevel"]));
            }
            set {
                this["MaximumTestLevel"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-10")]
        public short MinimalThreshold {
            get {
                return ((short)(this["MinimalThreshold"]));
            }
            set {
                this["MinimalThreshold"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int PeaksAndValleys {
            get {
                return ((int)(this["PeaksAndValleys"]));
            }
            set {
                this["PeaksAndValleys"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PulseTone {
            get {
                return ((bool)(this["PulseTone"]));
            }
            set {
                this["PulseTone"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Retesting1kHz {
            get {
                return ((bool)(this["Retesting1kHz"]));
            }
            set {
                this["Retesting1kHz"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int Reversals {
            get {
                return ((int)(this["Reversals"]));
            }
            set {
                this["Reversals"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int SelectedEar {
            get {
                return ((int)(this["SelectedEar"]));
            }
            set {
                this["SelectedEar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SelectedTestType {
            get {
                return ((int)(this["SelectedTestType"]));
            }
            set {
                this["SelectedTestType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowTestedFrequency {
            get {
                return ((bool)(this["ShowTestedFrequency"]));
            }
            set {
                this["ShowTestedFrequency"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SimpleResultsPassCount {
            get {
                return ((int)(this["SimpleResultsPassCount"]));
            }
            set {
                this["SimpleResultsPassCount"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int StepLevel {
            get {
                return ((int)(this["StepLevel"]));
            }
            set {
                this["StepLevel"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool StopTestOnNoResponse {
            get {
                return ((bool)(this["StopTestOnNoResponse"]));
            }
            set {
                this["StopTestOnNoResponse"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("30")]
        public short TestStartingLevel {
            get {
                return ((short)(this["TestStartingLevel"]));
            }
            set {
                this["TestStartingLevel"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int WHTestMethod {
            get {
                return ((int)(this["WHTestMethod"]));
            }
            set {
                this["WHTestMethod"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::ObdeVex.Modules.Audiometer.Tests.Audiometer.ComputerTestRequest LastComputerTest {
            get {
                return ((global::ObdeVex.Modules.Audiometer.Tests.Audiometer.ComputerTestRequest)(this["LastComputerTest"]));
            }
            set {
                this["LastComputerTest"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::ObdeVex.Modules.Audiometer.Tests.Audiometer.SingleFrequencyComputerTestRequest LastSingleFrequencyComputerTest {
            get {
                return ((global::ObdeVex.Modules.Audiometer.Tests.Audiometer.SingleFrequencyComputerTestRequest)(this["LastSingleFrequencyComputerTest"]));
            }
            set {
                this["LastSingleFrequencyComputerTest"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::ObdeVex.Modules.Audiometer.Tests.Audiometer.ManualTestRequest LastManualTest {
            get {
                return ((global::ObdeVex.Modules.Audiometer.Tests.Audiometer.ManualTestRequest)(this["LastManualTest"]));
            }
            set {
                this["LastManualTest"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::ObdeVex.Modules.Audiometer.Properties.RememberedConnections RememberedConnections {
            get {
                return ((global::ObdeVex.Modules.Audiometer.Properties.RememberedConnections)(this["RememberedConnections"]));
            }
            set {
                this["RememberedConnections"] = value;
            }
        }
    }
}
