namespace HIMSA.AudioSession.Format500 {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.himsa.com/Measurement/Audiogram")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.himsa.com/Measurement/Audiogram", IsNullable=false)]
    public class HIMSAAudiometricStandard {
        
        private System.Collections.Generic.List<HIMSAAudiometricStandardToneThresholdAudiogram> _toneThresholdAudiogram;
        
        private System.Collections.Generic.List<HIMSAAudiometricStandardUncomfortableLevel> _uncomfortableLevel;
        private System.Collections.Generic.List<HIMSAAudiometricStandardMostComfortableLevel> _mostComfortableLevel;
        private System.Collections.Generic.List<HIMSAAudiometricStandardSpeechDiscriminationAudiogram> _speechDiscriminationAudiogram;
        private System.Collections.Generic.List<HIMSAAudiometricStandardSpeechReceptionThresholdAudiogram> _speechReceptionThresholdAudiogram;
        private System.Collections.Generic.List<HIMSAAudiometricStandardSpeechMostComfortableLevel> _speechMostComfortableLevel;
        private System.Collections.Generic.List<HIMSAAudiometricStandardSpeechUncomfortableLevel> _speechUncomfortableLevel;
        private MeasurementNotes_Type _toneNotes;
        private MeasurementNotes_Type _speechNotes;
        private FrequenciesUsedForToneAverage_Type _frequenciesUsedForToneAverage;
        private System.Collections.Generic.List<HIMSAAudiometricStandardDecayAudiogram> _decayAudiogram;
        private HIMSAAudiometricStandardAlternateBinauralLoudnessBalanceAudiogram _alternateBinauralLoudnessBalanceAudiogram;
        private HIMSAAudiometricStandardStengerAudiogram _stengerAudiogram;
        private System.Collections.Generic.List<HIMSAAudiometricStandardDifferenceLimenIntensity> _differenceLimenIntensity;
        private System.Collections.Generic.List<HIMSAAudiometricStandardDifferenceLimenFrequency> _differenceLimenFrequency;
        private System.Collections.Generic.List<HIMSAAudiometricStandardShortIncrementSensitivityIndex> _shortIncrementSensitivityIndex;
        private byte[] _privateAudiogramData;
        private string _version;
        private bool? _validatedByNOAH;
        private string _convertedFromDataStandard;
        
        public HIMSAAudiometricStandard() {
            this._shortIncrementSensitivityIndex = new System.Collections.Generic.List<HIMSAAudiometricStandardShortIncrementSensitivityIndex>();
            this._differenceLimenFrequency = new System.Collections.Generic.List<HIMSAAudiometricStandardDifferenceLimenFrequency>();
            this._differenceLimenIntensity = new System.Collections.Generic.List<HIMSAAudiometricStandardDifferenceLimenIntensity>();
            this._stengerAudiogram = new HIMSAAudiometricStandardStengerAudiogram();
            this._alternateBinauralLoudnessBalanceAudiogram = new HIMSAAudiometricStandardAlternateBinauralLoudnessBalanceAudiogram();
            this._decayAudiogram = new System.Collections.Generic.List<HIMSAAudiometricStandardDecayAudiogram>();
            this._frequenciesUsedForToneAverage = new FrequenciesUsedForToneAverage_Type();
            this._speechNotes = new MeasurementNotes_Type();
            this._toneNotes = new MeasurementNotes_Type();
            this._speechUncomfortableLevel = new System.Collections.Generic.List<HIMSAAudiometricStandardSpeechUncomfortableLevel>();
            this._speechMostComfortableLevel = new System.Collections.Generic.List<HIMSAAudiometricStandardSpeechMostComfortableLevel>();
            this._speechReceptionThresholdAudiogram = new System.Collections.Generic.List<HIMSAAudiometricStandardSpeechReceptionThresholdAudiogram>();
            this._speechDiscriminationAudiogram = new System.Collections.Generic.List<HIMSAAudiometricStandardSpeechDiscriminationAudiogram>();
            this._mostComfortableLevel = new System.Collections.Generic.List<HIMSAAudiometricStandardMostComfortableLevel>();
            this._uncomfortableLevel = new System.Collections.Generic.List<HIMSAAudiometricStandardUncomfortableLevel>();
            this._toneThresholdAudiogram = new System.Collections.Generic.List<HIMSAAudiometricStandardToneThresholdAudiogram>();
            this._version = "500";
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ToneThresholdAudiogram")]
        public System.Collections.Generic.List<HIMSAAudiometricStandardToneThresholdAudiogram> ToneThresholdAudiogram {
            get {
                return this._toneThresholdAudiogram;
            }
            set {
                this._toneThresholdAudiogram = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("UncomfortableLevel")]
        public System.Collections.Generic.List<HIMSAAudiometricStandardUncomfortableLevel> UncomfortableLevel {
            get {
                return this._uncomfortableLevel;
            }
            set {
                this._uncomfortableLevel = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("MostComfortableLevel")]
        public System.Collections.Generic.List<HIMSAAudiometricStandardMostComfortableLevel> MostComfortableLevel {
            get {
                return this._mostComfortableLevel;
            }
            set {
                this._mostComfortableLevel = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("SpeechDiscriminationAudiogram")]
        public System.Collections.Generic.List<HIMSAAudiometricStandardSpeechDiscriminationAudiogram> SpeechDiscriminationAudiogram {
            get {
                return this._speechDiscriminationAudiogram;
            }
            set {
                this._speechDiscriminationAudiogram = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("SpeechReceptionThresholdAudiogram")]
        public System.Collections.Generic.List<HIMSAAudiometricStandardSpeechReceptionThresholdAudiogram> SpeechReceptionThresholdAudiogram {
            get {
                return this._speechReceptionThresholdAudiogram;
            }
            set {
                this._speechReceptionThresholdAudiogram = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("SpeechMostComfortableLevel")]
        public System.Collections.Generic.List<HIMSAAudiometricStandardSpeechMostComfortableLevel> SpeechMostComfortableLevel {
            get {
                return this._speechMostComfortableLevel;
            }
            set {
                this._speechMostComfortableLevel = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("SpeechUncomfortableLevel")]
        public System.Collections.Generic.List<HIMSAAudiometricStandardSpeechUncomfortableLevel> SpeechUncomfortableLevel {
            get {
                return this._speechUncomfortableLevel;
            }
            set {
                this._speechUncomfortableLevel = value;
            }
        }
        
        public MeasurementNotes_Type ToneNotes {
            get {
                return this._toneNotes;
            }
            set {
                this._toneNotes = value;
            }
        }
        
        public MeasurementNotes_Type SpeechNotes {
            get {
                return this._speechNotes;
            }
            set {
                this._speechNotes = value;
            }
        }
        
        public FrequenciesUsedForToneAverage_Type FrequenciesUsedForToneAverage {
            get {
                return this._frequenciesUsedForToneAverage;
            }
            set {
                this._frequenciesUsedForToneAverage = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("DecayAudiogram")]
        public System.Collections.Generic.List<HIMSAAudiometricStandardDecayAudiogram> DecayAudiogram {
            get {
                return this._decayAudiogram;
            }
            set {
                this._decayAudiogram = value;
            }
        }
        
        public HIMSAAudiometricStandardAlternateBinauralLoudnessBalanceAudiogram AlternateBinauralLoudnessBalanceAudiogram {
            get {
                return this._alternateBinauralLoudnessBalanceAudiogram;
            }
            set {
                this._alternateBinauralLoudnessBalanceAudiogram = value;
            }
        }
        
        public HIMSAAudiometricStandardStengerAudiogram StengerAudiogram {
            get {
                return this._stengerAudiogram;
            }
            set {
                this._stengerAudiogram = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("DifferenceLimenIntensity")]
        public System.Collections.Generic.List<HIMSAAudiometricStandardDifferenceLimenIntensity> DifferenceLimenIntensity {
            get {
                return this._differenceLimenIntensity;
            }
            set {
                this._differenceLimenIntensity = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("DifferenceLimenFrequency")]
        public System.Collections.Generic.List<HIMSAAudiometricStandardDifferenceLimenFrequency> DifferenceLimenFrequency {
            get {
                return this._differenceLimenFrequency;
            }
            set {
                this._differenceLimenFrequency = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ShortIncrementSensitivityIndex")]
        public System.Collections.Generic.List<HIMSAAudiometricStandardShortIncrementSensitivityIndex> ShortIncrementSensitivityIndex {
            get {
                return this._shortIncrementSensitivityIndex;
            }
            set {
                this._shortIncrementSensitivityIndex = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] PrivateAudiogramData {
            get {
                return this._privateAudiogramData;
            }
            set {
                this._privateAudiogramData = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string Version {
            get {
                return this._version;
            }
            set {
                this._version = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool ValidatedByNOAH {
            get {
                return this._validatedByNOAH.HasValue ? this._validatedByNOAH == true : false;
            }
            set {
                this._validatedByNOAH = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ValidatedByNOAHSpecified {
            get {
                return this._validatedByNOAH.HasValue;
            }
            set {
                if ((value == false)) {
                    this._validatedByNOAH = null;
                }
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string ConvertedFromDataStandard {
            get {
                return this._convertedFromDataStandard;
            }
            set {
                this._convertedFromDataStandard = value;
            }
        }

        public byte[] ToByteArray()
        {
            return IA.Common.CommonTools.SerializeWrapper<HIMSAAudiometricStandard>.Save(this);
        }

        public static HIMSAAudiometricStandard FromByteArray(byte[] byteData)
        {
            using (var streamData = new System.IO.MemoryStream(byteData))
            {
                var dataSerializer = new XmlSerializer(typeof(HIMSAAudiometricStandard));
                var dataReader = new System.Xml.XmlTextReader(streamData);
                dataReader.XmlResolver = null;
                var result = (HIMSAAudiometricStandard)dataSerializer.Deserialize(dataReader);

                streamData.Close();

                return result;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.himsa.com/Measurement/Audiogram")]
    public class HIMSAAudiometricStandardToneThresholdAudiogram {
        
        private AudioMetricMeasurementConditions_Type _audMeasurementConditions;
        
        private System.Collections.Generic.List<TonePoints_Type> _tonePoints;
        
        public HIMSAAudiometricStandardToneThresholdAudiogram() {
            this._tonePoints = new System.Collections.Generic.List<TonePoints_Type>();
            this._audMeasurementConditions = new AudioMetricMeasurementConditions_Type();
        }
        
        public AudioMetricMeasurementConditions_Type AudMeasurementConditions {
            get {
                return this._audMeasurementConditions;
            }
            set {
                this._audMeasurementConditions = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("TonePoints")]
        public System.Collections.Generic.List<TonePoints_Type> TonePoints {
            get {
                return this._tonePoints;
            }
            set {
                this._tonePoints = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.himsa.com/Measurement/Audiogram")]
    [System.Xml.Serialization.XmlRootAttribute("AudMeasurementConditions", Namespace="http://www.himsa.com/Measurement/Audiogram", IsNullable=false)]
    public class AudioMetricMeasurementConditions_Type {
        
        private AudioMetricMeasurementConditions_TypeStimulusSignalType _stimulusSignalType;
        
        private AudioMetricMeasurementConditions_TypeStimulusSignalType _maskingSignalType;
        
        private SignalOutput_Type _stimulusSignalOutput;
        
        private SignalOutput_Type _maskingSignalOutput;
        
        private dBweighting_Type _stimulusdBWeighting;
        
        private dBweighting_Type _maskingdBWeighting;
        
        private AudioMetricMeasurementConditions_TypeStimulusPresentationType _stimulusPresentationType;
        
        private AudioMetricMeasurementConditions_TypeStimulusPresentationType _maskingPresentationType;
        
        private Transducer_Type _stimulusTransducerType;
        
        private Transducer_Type _maskingTransducerType;
        
        private string _transducerDescription;
        
        private TransducerCalibrationStandard_Type _stimulusTransducerCalibrationStandard;
        
        private TransducerCalibrationStandard_Type _maskingTransducerCalibrationStandard;
        
        private HearingInstrumentCondition_Type _hearingInstrument_1_Condition;
        
        private HearingInstrumentCondition_Type _hearingInstrument_2_Condition;
        
        private string _hearingInstrumentDescription;
        
        private AuxiliaryParameter_Type _stimulusAuxiliary;
        
        private AuxiliaryParameter_Type _maskingAuxiliary;
        
        private string _wordListName;
        
        private string _auxiliaryParameterDescription;
        
        private SpeechThreshold_Type _speechThresholdType;
        
        private decimal? _stimulusOnTime;
        
        private decimal? _maskingOnTime;
        
        private decimal? _stimulusOffTime;
        
        private decimal? _maskingOffTime;
        
        private decimal? _stimulusSiSiParameter;
        
        private decimal? _maskingSiSiParameter;
        
        private string _stimulusWarbleModulation;
        
        private string _maskingWarbleModulation;
        
        private decimal? _stimulusWarbleModulationSize;
        
        private decimal? _maskingWarbleModulationSize;
        
        private decimal? _stimulusFrequencyModulation;
        
        private decimal? _maskingFrequencyModulation;
        
        private decimal? _stimulusAmplitudeModulation;
        
        private decimal? _maskingAmplitudeModulation;
        
        private decimal? _stimulusPulseModulation;
        
        private decimal? _maskingPulseModulation;
        
        private decimal? _stimulusPulseCycle;
        
        private decimal? _maskingPulseCycle;
        
        public AudioMetricMeasurementConditions_Type() {
            this._stimulusSignalType = AudioMetricMeasurementConditions_TypeStimulusSignalType.NoSignalApplied;
            this._maskingSignalType = AudioMetricMeasurementConditions_TypeStimulusSignalType.NoSignalApplied;
            this._stimulusSignalOutput = SignalOutput_Type.NoSignalOutput;
            this._maskingSignalOutput = SignalOutput_Type.NoSignalOutput;
            this._stimulusdBWeighting = dBweighting_Type.NodBWeighting;
            this._maskingdBWeighting = dBweighting_Type.NodBWeighting;
            this._stimulusPresentationType = AudioMetricMeasurementConditions_TypeStimulusPresentationType.NoPresentationType;
            this._maskingPresentationType = AudioMetricMeasurementConditions_TypeStimulusPresentationType.NoPresentationType;
            this._stimulusTransducerType = Transducer_Type.NoTransducerType;
            this._maskingTransducerType = Transducer_Type.NoTransducerType;
            this._transducerDescription = "";
            this._stimulusTransducerCalibrationStandard = TransducerCalibrationStandard_Type.NoTransducerCalibrationStandard;
            this._maskingTransducerCalibrationStandard = TransducerCalibrationStandard_Type.NoTransducerCalibrationStandard;
            this._hearingInstrument_1_Condition = HearingInstrumentCondition_Type.NoCondition;
            this._hearingInstrument_2_Condition = HearingInstrumentCondition_Type.NoCondition;
            this._hearingInstrumentDescription = "";
            this._stimulusAuxiliary = AuxiliaryParameter_Type.NoAuxiliaryParameter;
            this._maskingAuxiliary = AuxiliaryParameter_Type.NoAuxiliaryParameter;
            this._speechThresholdType = SpeechThreshold_Type.NotUsed;
        }
        
        public AudioMetricMeasurementConditions_TypeStimulusSignalType StimulusSignalType {
            get {
                return this._stimulusSignalType;
            }
            set {
                this._stimulusSignalType = value;
            }
        }
        
        public AudioMetricMeasurementConditions_TypeStimulusSignalType MaskingSignalType {
            get {
                return this._maskingSignalType;
            }
            set {
                this._maskingSignalType = value;
            }
        }
        
        public SignalOutput_Type StimulusSignalOutput {
            get {
                return this._stimulusSignalOutput;
            }
            set {
                this._stimulusSignalOutput = value;
            }
        }
        
        public SignalOutput_Type MaskingSignalOutput {
            get {
                return this._maskingSignalOutput;
            }
            set {
                this._maskingSignalOutput = value;
            }
        }
        
        public dBweighting_Type StimulusdBWeighting {
            get {
                return this._stimulusdBWeighting;
            }
            set {
                this._stimulusdBWeighting = value;
            }
        }
        
        public dBweighting_Type MaskingdBWeighting {
            get {
                return this._maskingdBWeighting;
            }
            set {
                this._maskingdBWeighting = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(AudioMetricMeasurementConditions_TypeStimulusPresentationType.NoPresentationType)]
        public AudioMetricMeasurementConditions_TypeStimulusPresentationType StimulusPresentationType {
            get {
                return this._stimulusPresentationType;
            }
            set {
                this._stimulusPresentationType = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(AudioMetricMeasurementConditions_TypeStimulusPresentationType.NoPresentationType)]
        public AudioMetricMeasurementConditions_TypeStimulusPresentationType MaskingPresentationType {
            get {
                return this._maskingPresentationType;
            }
            set {
                this._maskingPresentationType = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(Transducer_Type.NoTransducerType)]
        public Transducer_Type StimulusTransducerType {
            get {
                return this._stimulusTransducerType;
            }
            set {
                this._stimulusTransducerType = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(Transducer_Type.NoTransducerType)]
        public Transducer_Type MaskingTransducerType {
            get {
                return this._maskingTransducerType;
            }
            set {
                this._maskingTransducerType = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string TransducerDescription {
            get {
                return this._transducerDescription;
            }
            set {
                this._transducerDescription = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(TransducerCalibrationStandard_Type.NoTransducerCalibrationStandard)]
        public TransducerCalibrationStandard_Type StimulusTransducerCalibrationStandard {
            get {
                return this._stimulusTransducerCalibrationStandard;
            }
            set {
                this._stimulusTransducerCalibrationStandard = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(TransducerCalibrationStandard_Type.NoTransducerCalibrationStandard)]
        public TransducerCalibrationStandard_Type MaskingTransducerCalibrationStandard {
            get {
                return this._maskingTransducerCalibrationStandard;
            }
            set {
                this._maskingTransducerCalibrationStandard = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(HearingInstrumentCondition_Type.NoCondition)]
        public HearingInstrumentCondition_Type HearingInstrument_1_Condition {
            get {
                return this._hearingInstrument_1_Condition;
            }
            set {
                this._hearingInstrument_1_Condition = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(HearingInstrumentCondition_Type.NoCondition)]
        public HearingInstrumentCondition_Type HearingInstrument_2_Condition {
            get {
                return this._hearingInstrument_2_Condition;
            }
            set {
                this._hearingInstrument_2_Condition = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string HearingInstrumentDescription {
            get {
                return this._hearingInstrumentDescription;
            }
            set {
                this._hearingInstrumentDescription = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(AuxiliaryParameter_Type.NoAuxiliaryParameter)]
        public AuxiliaryParameter_Type StimulusAuxiliary {
            get {
                return this._stimulusAuxiliary;
            }
            set {
                this._stimulusAuxiliary = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(AuxiliaryParameter_Type.NoAuxiliaryParameter)]
        public AuxiliaryParameter_Type MaskingAuxiliary {
            get {
                return this._maskingAuxiliary;
            }
            set {
                this._maskingAuxiliary = value;
            }
        }
        
        public string WordListName {
            get {
                return this._wordListName;
            }
            set {
                this._wordListName = value;
            }
        }
        
        public string AuxiliaryParameterDescription {
            get {
                return this._auxiliaryParameterDescription;
            }
            set {
                this._auxiliaryParameterDescription = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(SpeechThreshold_Type.NotUsed)]
        public SpeechThreshold_Type SpeechThresholdType {
            get {
                return this._speechThresholdType;
            }
            set {
                this._speechThresholdType = value;
            }
        }
        
        public decimal StimulusOnTime {
            get {
                if (this._stimulusOnTime.HasValue) {
                    return this._stimulusOnTime.Value;
                }
                else {
                    return decimal.Zero;
                }
            }
            set {
                this._stimulusOnTime = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StimulusOnTimeSpecified {
            get {
                return this._stimulusOnTime.HasValue;
            }
            set {
                if ((value == false)) {
                    this._stimulusOnTime = null;
                }
            }
        }
        
        public decimal MaskingOnTime {
            get {
                if (this._maskingOnTime.HasValue) {
                    return this._maskingOnTime.Value;
                }
                else {
                    return decimal.Zero;
                }
            }
            set {
                this._maskingOnTime = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaskingOnTimeSpecified {
            get {
                return this._maskingOnTime.HasValue;
            }
            set {
                if ((value == false)) {
                    this._maskingOnTime = null;
                }
            }
        }
        
        public decimal StimulusOffTime {
            get {
                if (this._stimulusOffTime.HasValue) {
                    return this._stimulusOffTime.Value;
                }
                else {
                    return decimal.Zero;
                }
            }
            set {
                this._stimulusOffTime = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StimulusOffTimeSpecified {
            get {
                return this._stimulusOffTime.HasValue;
            }
            set {
                if ((value == false)) {
                    this._stimulusOffTime = null;
                }
            }
        }
        
        public decimal MaskingOffTime {
            get {
                if (this._maskingOffTime.HasValue) {
                    return this._maskingOffTime.Value;
                }
                else {
                    return decimal.Zero;
                }
            }
            set {
                this._maskingOffTime = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaskingOffTimeSpecified {
            get {
                return this._maskingOffTime.HasValue;
            }
            set {
                if ((value == false)) {
                    this._maskingOffTime = null;
                }
            }
        }
        
        public decimal StimulusSiSiParameter {
            get {
                if (this._stimulusSiSiParameter.HasValue) {
                    return this._stimulusSiSiParameter.Value;
                }
                else {
                    return decimal.Zero;
                }
            }
            set {
                this._stimulusSiSiParameter = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StimulusSiSiParameterSpecified {
            get {
                return this._stimulusSiSiParameter.HasValue;
            }
            set {
                if ((value == false)) {
                    this._stimulusSiSiParameter = null;
                }
            }
        }
        
        public decimal MaskingSiSiParameter {
            get {
                if (this._maskingSiSiParameter.HasValue) {
                    return this._maskingSiSiParameter.Value;
                }
                else {
                    return decimal.Zero;
                }
            }
            set {
                this._maskingSiSiParameter = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaskingSiSiParameterSpecified {
            get {
                return this._maskingSiSiParameter.HasValue;
            }
            set {
                if ((value == false)) {
                    this._maskingSiSiParameter = null;
                }
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string StimulusWarbleModulation {
            get {
                return this._stimulusWarbleModulation;
            }
            set {
                this._stimulusWarbleModulation = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string MaskingWarbleModulation {
            get {
                return this._maskingWarbleModulation;
            }
            set {
                this._maskingWarbleModulation = value;
            }
        }
        
        public decimal StimulusWarbleModulationSize {
            get {
                if (this._stimulusWarbleModulationSize.HasValue) {
                    return this._stimulusWarbleModulationSize.Value;
                }
                else {
                    return decimal.Zero;
                }
            }
            set {
                this._stimulusWarbleModulationSize = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StimulusWarbleModulationSizeSpecified {
            get {
                return this._stimulusWarbleModulationSize.HasValue;
            }
            set {
                if ((value == false)) {
                    this._stimulusWarbleModulationSize = null;
                }
            }
        }
        
        public decimal MaskingWarbleModulationSize {
            get {
                if (this._maskingWarbleModulationSize.HasValue) {
                    return this._maskingWarbleModulationSize.Value;
                }
                else {
                    return decimal.Zero;
                }
            }
            set {
                this._maskingWarbleModulationSize = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaskingWarbleModulationSizeSpecified {
            get {
                return this._maskingWarbleModulationSize.HasValue;
            }
            set {
                if ((value == false)) {
                    this._maskingWarbleModulationSize = null;
                }
            }
        }
        
        public decimal StimulusFrequencyModulation {
            get {
                if (this._stimulusFrequencyModulation.HasValue) {
                    return this._stimulusFrequencyModulation.Value;
                }
                else {
                    return decimal.Zero;
                }
            }
            set {
                this._stimulusFrequencyModulation = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StimulusFrequencyModulationSpecified {
            get {
                return this._stimulusFrequencyModulation.HasValue;
            }
            set {
                if ((value == false)) {
                    this._stimulusFrequencyModulation = null;
                }
            }
        }
        
        public decimal MaskingFrequencyModulation {
            get {
                if (this._maskingFrequencyModulation.HasValue) {
                    return this._maskingFrequencyModulation.Value;
                }
                else {
                    return decimal.Zero;
                }
            }
            set {
                this._maskingFrequencyModulation = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaskingFrequencyModulationSpecified {
            get {
                return this._maskingFrequencyModulation.HasValue;
            }
            set {
                if ((value == false)) {
                    this._maskingFrequencyModulation = null;
                }
            }
        }
        
        public decimal StimulusAmplitudeModulation {
            get {
                if (this._stimulusAmplitudeModulation.HasValue) {
                    return this._stimulusAmplitudeModulation.Value;
                }
                else {
                    return decimal.Zero;
                }
            }
            set {
                this._stimulusAmplitudeModulation = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StimulusAmplitudeModulationSpecified {
            get {
                return this._stimulusAmplitudeModulation.HasValue;
            }
            set {
                if ((value == false)) {
                    this._stimulusAmplitudeModulation = null;
                }
            }
        }
        
        public decimal MaskingAmplitudeModulation {
            get {
                if (this._maskingAmplitudeModulation.HasValue) {
                    return this._maskingAmplitudeModulation.Value;
                }
                else {
                    return decimal.Zero;
                }
            }
            set {
                this._maskingAmplitudeModulation = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaskingAmplitudeModulationSpecified {
            get {
                return this._maskingAmplitudeModulation.HasValue;
            }
            set {
                if ((value == false)) {
                    this._maskingAmplitudeModulation = null;
                }
            }
        }
        
        public decimal StimulusPulseModulation {
            get {
                if (this._stimulusPulseModulation.HasValue) {
                    return this._stimulusPulseModulation.Value;
                }
                else {
                    return decimal.Zero;
                }
            }
            set {
                this._stimulusPulseModulation = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StimulusPulseModulationSpecified {
            get {
                return this._stimulusPulseModulation.HasValue;
            }
            set {
                if ((value == false)) {
                    this._stimulusPulseModulation = null;
                }
            }
        }
        
        public decimal MaskingPulseModulation {
            get {
                if (this._maskingPulseModulation.HasValue) {
                    return this._maskingPulseModulation.Value;
                }
                else {
                    return decimal.Zero;
                }
            }
            set {
                this._maskingPulseModulation = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaskingPulseModulationSpecified {
            get {
                return this._maskingPulseModulation.HasValue;
            }
            set {
                if ((value == false)) {
                    this._maskingPulseModulation = null;
                }
            }
        }
        
        public decimal StimulusPulseCycle {
            get {
                if (this._stimulusPulseCycle.HasValue) {
                    return this._stimulusPulseCycle.Value;
                }
                else {
                    return decimal.Zero;
                }
            }
            set {
                this._stimulusPulseCycle = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StimulusPulseCycleSpecified {
            get {
                return this._stimulusPulseCycle.HasValue;
            }
            set {
                if ((value == false)) {
                    this._stimulusPulseCycle = null;
                }
            }
        }
        
        public decimal MaskingPulseCycle {
            get {
                if (this._maskingPulseCycle.HasValue) {
                    return this._maskingPulseCycle.Value;
                }
                else {
                    return decimal.Zero;
                }
            }
            set {
                this._maskingPulseCycle = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaskingPulseCycleSpecified {
            get {
                return this._maskingPulseCycle.HasValue;
            }
            set {
                if ((value == false)) {
                    this._maskingPulseCycle = null;
                }
            }
        }
    }
}
