using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace HIMSA.AudioSession.Format500
{
    [GeneratedCode("System.Xml", "4.0.30319.18408")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://www.himsa.com/Measurement/Audiogram")]
    public class ShortIncrementSensitivityIndexPoint
    {
        private string _stimulusFrequency;
        private decimal _stimulusLevel;
        private string _maskingFrequency;
        private decimal? _maskingLevel;
        private decimal _modulationSize;
        private string _numberOfAnswers;
        private string _numberOfIncrements;

        [XmlElement(DataType = "integer")]
        public string StimulusFrequency
        {
            get
            {
                return this._stimulusFrequency;
            }
            set
            {
                this._stimulusFrequency = value;
            }
        }

        public decimal StimulusLevel
        {
            get
            {
                return this._stimulusLevel;
            }
            set
            {
                this._stimulusLevel = value;
            }
        }

        [XmlElement(DataType = "integer")]
        public string MaskingFrequency
        {
            get
            {
                return this._maskingFrequency;
            }
            set
            {
                this._maskingFrequency = value;
            }
        }

        public decimal MaskingLevel
        {
            get
            {
                if ((this._maskingLevel.HasValue == true))
                {
                    return this._maskingLevel.Value;
                }
                else
                {
                    return decimal.Zero;
                }
            }
            set
            {
                this._maskingLevel = value;
            }
        }

        [XmlIgnore()]
        public bool MaskingLevelSpecified
        {
            get
            {
                return this._maskingLevel.HasValue;
            }
            set
            {
                if ((value == false))
                {
                    this._maskingLevel = new decimal?();
                }
            }
        }

        public decimal ModulationSize
        {
            get
            {
                return this._modulationSize;
            }
            set
            {
                this._modulationSize = value;
            }
        }

        [XmlElement(DataType = "integer")]
        public string NumberOfAnswers
        {
            get
            {
                return this._numberOfAnswers;
            }
            set
            {
                this._numberOfAnswers = value;
            }
        }

        [XmlElement(DataType = "integer")]
        public string NumberOfIncrements
        {
            get
            {
                return this._numberOfIncrements;
            }
            set
            {
                this._numberOfIncrements = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.0.30319.18408")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://www.himsa.com/Measurement/Audiogram")]
    public class DifferenceLimenFrequencyPoint_Type
    {
        private string _stimulusFrequency;
        private decimal _stimulusLevel;
        private string _maskingFrequency;
        private decimal? _maskingLevel;
        private decimal _modulationSize;
        private PointStatus_Type _differenceLimenFrequencyPointStatus;

        [XmlElement(DataType = "integer")]
        public string StimulusFrequency
        {
            get
            {
                return this._stimulusFrequency;
            }
            set
            {
                this._stimulusFrequency = value;
            }
        }

        public decimal StimulusLevel
        {
            get
            {
                return this._stimulusLevel;
            }
            set
            {
                this._stimulusLevel = value;
            }
        }

        [XmlElement(DataType = "integer")]
        public string MaskingFrequency
        {
            get
            {
                return this._maskingFrequency;
            }
            set
            {
                this._maskingFrequency = value;
            }
        }

        public decimal MaskingLevel
        {
            get
            {
                if ((this._maskingLevel.HasValue == true))
                {
                    return this._maskingLevel.Value;
                }
                else
                {
                    return decimal.Zero;
                }
            }
            set
            {
                this._maskingLevel = value;
            }
        }

        [XmlIgnore()]
        public bool MaskingLevelSpecified
        {
            get
            {
                return this._maskingLevel.HasValue;
            }
            set
            {
                if ((value == false))
                {
                    this._maskingLevel = new decimal?();
                }
            }
        }

        public decimal ModulationSize
        {
            get
            {
                return this._modulationSize;
            }
            set
            {
                this._modulationSize = value;
            }
        }

        public PointStatus_Type DifferenceLimenFrequencyPointStatus
        {
            get
            {
                return this._differenceLimenFrequencyPointStatus;
            }
            set
            {
                this._differenceLimenFrequencyPointStatus = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.0.30319.18408")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://www.himsa.com/Measurement/Audiogram")]
    public class DifferenceLimenIntensityPoint_Type
    {
        private string _stimulusFrequency;
        private decimal _stimulusLevel;
        private string _maskingFrequency;
        private decimal? _maskingLevel;
        private decimal _modulationSize;
        private PointStatus_Type _differenceLimenIntensityPointStatus;

        [XmlElement(DataType = "integer")]
        public string StimulusFrequency
        {
            get
            {
                return this._stimulusFrequency;
            }
            set
            {
                this._stimulusFrequency = value;
            }
        }

        public decimal StimulusLevel
        {
            get
            {
                return this._stimulusLevel;
            }
            set
            {
                this._stimulusLevel = value;
            }
        }

        [XmlElement(DataType = "integer")]
        public string MaskingFrequency
        {
            get
            {
                return this._maskingFrequency;
            }
            set
            {
                this._maskingFrequency = value;
            }
        }

        public decimal MaskingLevel
        {
            get
            {
                if ((this._maskingLevel.HasValue == true))
                {
                    return this._maskingLevel.Value;
                }
                else
                {
                    return decimal.Zero;
                }
            }
            set
            {
                this._maskingLevel = value;
            }
        }

        [XmlIgnore()]
        public bool MaskingLevelSpecified
        {
            get
            {
                return this._maskingLevel.HasValue;
            }
            set
            {
                if ((value == false))
                {
                    this._maskingLevel = new decimal?();
                }
            }
        }

        public decimal ModulationSize
        {
            get
            {
                return this._modulationSize;
            }
            set
            {
                this._modulationSize = value;
            }
        }

        public PointStatus_Type DifferenceLimenIntensityPointStatus
        {
            get
            {
                return this._differenceLimenIntensityPointStatus;
            }
            set
            {
                this._differenceLimenIntensityPointStatus = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.0.30319.18408")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://www.himsa.com/Measurement/Audiogram")]
    public class DecayPoint_Type
    {
        private string _stimulusFrequency;
        private decimal _stimulusLevel;
        private string _maskingFrequency;
        private decimal? _maskingLevel;
        private decimal _startTime;
        private decimal _endTime;

        [XmlElement(DataType = "integer")]
        public string StimulusFrequency
        {
            get
            {
                return this._stimulusFrequency;
            }
            set
            {
                this._stimulusFrequency = value;
            }
        }

        public decimal StimulusLevel
        {
            get
            {
                return this._stimulusLevel;
            }
            set
            {
                this._stimulusLevel = value;
            }
        }

        [XmlElement(DataType = "integer")]
        public string MaskingFrequency
        {
            get
            {
                return this._maskingFrequency;
            }
            set
            {
                this._maskingFrequency = value;
            }
        }

        public decimal MaskingLevel
        {
            get
            {
                if ((this._maskingLevel.HasValue == true))
                {
                    return this._maskingLevel.Value;
                }
                else
                {
                    return decimal.Zero;
                }
            }
            set
            {
                this._maskingLevel = value;
            }
        }

        [XmlIgnore()]
        public bool MaskingLevelSpecified
        {
            get
            {
                return this._maskingLevel.HasValue;
            }
            set
            {
                if ((value == false))
                {
                    this._maskingLevel = new decimal?();
                }
            }
        }

        public decimal StartTime
        {
            get
            {
                return this._startTime;
            }
            set
            {
                this._startTime = value;
            }
        }

        public decimal EndTime
        {
            get
            {
                return this._endTime;
            }
            set
            {
                this._endTime = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.0.30319.18408")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://www.himsa.com/Measurement/Audiogram")]
    public class FrequenciesUsedForToneAverage_Type
    {

        private List<FrequenciesUsedForToneAverage_TypeLeftEar1> _leftEar1;

        private List<FrequenciesUsedForToneAverage_TypeLeftEar1> _leftEar2;

        private List<FrequenciesUsedForToneAverage_TypeLeftEar1> _rightEar1;

        private List<FrequenciesUsedForToneAverage_TypeLeftEar1> _rightEar2;

        public FrequenciesUsedForToneAverage_Type()
        {
            this._rightEar2 = new List<FrequenciesUsedForToneAverage_TypeLeftEar1>();
            this._rightEar1 = new List<FrequenciesUsedForToneAverage_TypeLeftEar1>();
            this._leftEar2 = new List<FrequenciesUsedForToneAverage_TypeLeftEar1>();
            this._leftEar1 = new List<FrequenciesUsedForToneAverage_TypeLeftEar1>();
        }

        [XmlElement("LeftEar1")]
        public List<FrequenciesUsedForToneAverage_TypeLeftEar1> LeftEar1
        {
            get
            {
                return this._leftEar1;
            }
            set
            {
                this._leftEar1 = value;
            }
        }

        [XmlElement("LeftEar2")]
        public List<FrequenciesUsedForToneAverage_TypeLeftEar1> LeftEar2
        {
            get
            {
                return this._leftEar2;
            }
            set
            {
                this._leftEar2 = value;
            }
        }

        [XmlElement("RightEar1")]
        public List<FrequenciesUsedForToneAverage_TypeLeftEar1> RightEar1
        {
            get
            {
                return this._rightEar1;
            }
            set
            {
                this._rightEar1 = value;
            }
        }

        [XmlElement("RightEar2")]
        public List<FrequenciesUsedForToneAverage_TypeLeftEar1> RightEar2
        {
            get
            {
                return this._rightEar2;
            }
            set
            {
                this._rightEar2 = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.0.30319.18408")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://www.himsa.com/Measurement/Audiogram")]
    public class MeasurementNotes_Type
    {
        private string _audiometerMakeModel;
        private string _audiometerSerialNumber;
        private DateTime? _audiometerLastCalibration;
        private string _testMethod;
        private string _testReliability;

        public string AudiometerMakeModel
        {
            get
            {
                return this._audiometerMakeModel;
            }
            set
            {
                this._audiometerMakeModel = value;
            }
        }

        public string AudiometerSerialNumber
        {
            get
            {
                return this._audiometerSerialNumber;
            }
            set
            {
                this._audiometerSerialNumber = value;
            }
        }

        public DateTime AudiometerLastCalibration
        {
            get
            {
                if ((this._audiometerLastCalibration.HasValue == true))
                {
                    return this._audiometerLastCalibration.Value;
                }
                else
                {
                    return default(DateTime);
                }
            }
            set
            {
                this._audiometerLastCalibration = value;
            }
        }

        [XmlIgnore()]
        public bool AudiometerLastCalibrationSpecified
        {
            get
            {
                return this._audiometerLastCalibration.HasValue;
            }
            set
            {
                if ((value == false))
                {
                    this._audiometerLastCalibration = new DateTime?();
                }
            }
        }

        public string TestMethod
        {
            get
            {
                return this._testMethod;
            }
            set
            {
                this._testMethod = value;
            }
        }

        public string TestReliability
        {
            get
            {
                return this._testReliability;
            }
            set
            {
                this._testReliability = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.0.30319.18408")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://www.himsa.com/Measurement/Audiogram")]
    public class SpeechScorePoint_Type
    {
        private decimal _stimulusLevel;
        private decimal? _maskingLevel;
        private decimal _scorePercent;
        private string _numberOfWords;

        public decimal StimulusLevel
        {
            get
            {
                return this._stimulusLevel;
            }
            set
            {
                this._stimulusLevel = value;
            }
        }

        public decimal MaskingLevel
        {
            get
            {
                if ((this._maskingLevel.HasValue == true))
                {
                    return this._maskingLevel.Value;
                }
                else
                {
                    return decimal.Zero;
                }
            }
            set
            {
                this._maskingLevel = value;
            }
        }

        [XmlIgnore()]
        public bool MaskingLevelSpecified
        {
            get
            {
                return this._maskingLevel.HasValue;
            }
            set
            {
                if ((value == false))
                {
                    this._maskingLevel = new decimal?();
                }
            }
        }

        public decimal ScorePercent
        {
            get
            {
                return this._scorePercent;
            }
            set
            {
                this._scorePercent = value;
            }
        }

        [XmlElement(DataType = "integer")]
        public string NumberOfWords
        {
            get
            {
                return this._numberOfWords;
            }
            set
            {
                this._numberOfWords = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.0.30319.18408")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://www.himsa.com/Measurement/Audiogram")]
    public class TonePoints_Type
    {
        private string _stimulusFrequency;
        private decimal _stimulusLevel;
        private string _maskingFrequency;
        private decimal? _maskingLevel;
        private PointStatus_Type _tonePointStatus;

        [XmlElement(DataType = "integer")]
        public string StimulusFrequency
        {
            get
            {
                return this._stimulusFrequency;
            }
            set
            {
                this._stimulusFrequency = value;
            }
        }

        public decimal StimulusLevel
        {
            get
            {
                return this._stimulusLevel;
            }
            set
            {
                this._stimulusLevel = value;
            }
        }

        [XmlElement(DataType = "integer")]
        public string MaskingFrequency
        {
            get
            {
                return this._maskingFrequency;
            }
            set
            {
                this._maskingFrequency = value;
            }
        }

        public decimal MaskingLevel
        {
            get
            {
                if ((this._maskingLevel.HasValue == true))
                {
                    return this._maskingLevel.Value;
                }
                else
                {
                    return decimal.Zero;
                }
            }
            set
            {
                this._maskingLevel = value;
            }
        }

        [XmlIgnore()]
        public bool MaskingLevelSpecified
        {
            get
            {
                return this._maskingLevel.HasValue;
            }
            set
            {
                if ((value == false))
                {
                    this._maskingLevel = new decimal?();
                }
            }
        }

        public PointStatus_Type TonePointStatus
        {
            get
            {
                return this._tonePointStatus;
            }
            set
            {
                this._tonePointStatus = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.0.30319.18408")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.himsa.com/Measurement/Audiogram")]
    public class HIMSAAudiometricStandardUncomfortableLevel
    {
        private AudioMetricMeasurementConditions_Type _audMeasurementConditions;

        private List<TonePoints_Type> _tonePoints;

        public HIMSAAudiometricStandardUncomfortableLevel()
        {
            this._tonePoints = new List<TonePoints_Type>();
            this._audMeasurementConditions = new AudioMetricMeasurementConditions_Type();
        }

        public AudioMetricMeasurementConditions_Type AudMeasurementConditions
        {
            get
            {
                return this._audMeasurementConditions;
            }
            set
            {
                this._audMeasurementConditions = value;
            }
        }

        [XmlElement("TonePoints")]
        public List<TonePoints_Type> TonePoints
        {
            get
            {
                return this._tonePoints;
            }
            set
            {
                this._tonePoints = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.0.30319.18408")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.himsa.com/Measurement/Audiogram")]
    public class HIMSAAudiometricStandardMostComfortableLevel
    {
        private AudioMetricMeasurementConditions_Type _audMeasurementConditions;

        private List<TonePoints_Type> _tonePoints;

        public HIMSAAudiometricStandardMostComfortableLevel()
        {
            this._tonePoints = new List<TonePoints_Type>();
            this._audMeasurementConditions = new AudioMetricMeasurementConditions_Type();
        }

        public AudioMetricMeasurementConditions_Type AudMeasurementConditions
        {
            get
            {
                return this._audMeasurementConditions;
            }
            set
            {
                this._audMeasurementConditions = value;
            }
        }

        [XmlElement("TonePoints")]
        public List<TonePoints_Type> TonePoints
        {
            get
            {
                return this._tonePoints;
            }
            set
            {
                this._tonePoints = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.0.30319.18408")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.himsa.com/Measurement/Audiogram")]
    public class HIMSAAudiometricStandardSpeechDiscriminationAudiogram
    {
        private AudioMetricMeasurementConditions_Type _audMeasurementConditions;

        private List<SpeechScorePoint_Type> _speechDiscriminationPoints;

        public HIMSAAudiometricStandardSpeechDiscriminationAudiogram()
        {
            this._speechDiscriminationPoints = new List<SpeechScorePoint_Type>();
            this._audMeasurementConditions = new AudioMetricMeasurementConditions_Type();
        }

        public AudioMetricMeasurementConditions_Type AudMeasurementConditions
        {
            get
            {
                return this._audMeasurementConditions;
            }
            set
            {
                this._audMeasurementConditions = value;
            }
        }

        [XmlElement("SpeechDiscriminationPoints")]
        public List<SpeechScorePoint_Type> SpeechDiscriminationPoints
        {
            get
            {
                return this._speechDiscriminationPoints;
            }
            set
            {
                this._speechDiscriminationPoints = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.0.30319.18408")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.himsa.com/Measurement/Audiogram")]
    public class HIMSAAudiometricStandardSpeechReceptionThresholdAudiogram
    {
        private AudioMetricMeasurementConditions_Type _audMeasurementConditions;

        private List<SpeechScorePoint_Type> _speechReceptionPoints;

        public HIMSAAudiometricStandardSpeechReceptionThresholdAudiogram()
        {
            this._speechReceptionPoints = new List<SpeechScorePoint_Type>();
            this._audMeasurementConditions = new AudioMetricMeasurementConditions_Type();
        }

        public AudioMetricMeasurementConditions_Type AudMeasurementConditions
        {
            get
            {
                return this._audMeasurementConditions;
            }
            set
            {
                this._audMeasurementConditions = value;
            }
        }

        [XmlElement("SpeechReceptionPoints")]
        public List<SpeechScorePoint_Type> SpeechReceptionPoints
        {
            get
            {
                return this._speechReceptionPoints;
            }
            set
            {
                this._speechReceptionPoints = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.0.30319.18408")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.himsa.com/Measurement/Audiogram")]
    public class HIMSAAudiometricStandardSpeechMostComfortableLevel
    {
        private AudioMetricMeasurementConditions_Type _audMeasurementConditions;

        private SpeechScorePoint_Type _speechMostComfortablePoint;

        public HIMSAAudiometricStandardSpeechMostComfortableLevel()
        {
            this._speechMostComfortablePoint = new SpeechScorePoint_Type();
            this._audMeasurementConditions = new AudioMetricMeasurementConditions_Type();
        }

        public AudioMetricMeasurementConditions_Type AudMeasurementConditions
        {
            get
            {
                return this._audMeasurementConditions;
            }
            set
            {
                this._audMeasurementConditions = value;
            }
        }

        public SpeechScorePoint_Type SpeechMostComfortablePoint
        {
            get
            {
                return this._speechMostComfortablePoint;
            }
            set
            {
                this._speechMostComfortablePoint = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.0.30319.18408")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.himsa.com/Measurement/Audiogram")]
    public class HIMSAAudiometricStandardSpeechUncomfortableLevel
    {
        private AudioMetricMeasurementConditions_Type _audMeasurementConditions;

        private SpeechScorePoint_Type _speechUncomfortablePoint;

        public HIMSAAudiometricStandardSpeechUncomfortableLevel()
        {
            this._speechUncomfortablePoint = new SpeechScorePoint_Type();
            this._audMeasurementConditions = new AudioMetricMeasurementConditions_Type();
        }

        public AudioMetricMeasurementConditions_Type AudMeasurementConditions
        {
            get
            {
                return this._audMeasurementConditions;
            }
            set
            {
                this._audMeasurementConditions = value;
            }
        }

        public SpeechScorePoint_Type SpeechUncomfortablePoint
        {
            get
            {
                return this._speechUncomfortablePoint;
            }
            set
            {
                this._speechUncomfortablePoint = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.0.30319.18408")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.himsa.com/Measurement/Audiogram")]
    public class HIMSAAudiometricStandardDecayAudiogram
    {
        private AudioMetricMeasurementConditions_Type _audMeasurementConditions;

        private List<DecayPoint_Type> _decayPoints;

        public HIMSAAudiometricStandardDecayAudiogram()
        {
            this._decayPoints = new List<DecayPoint_Type>();
            this._audMeasurementConditions = new AudioMetricMeasurementConditions_Type();
        }

        public AudioMetricMeasurementConditions_Type AudMeasurementConditions
        {
            get
            {
                return this._audMeasurementConditions;
            }
            set
            {
                this._audMeasurementConditions = value;
            }
        }

        [XmlElement("DecayPoints")]
        public List<DecayPoint_Type> DecayPoints
        {
            get
            {
                return this._decayPoints;
            }
            set
            {
                this._decayPoints = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.0.30319.18408")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.himsa.com/Measurement/Audiogram")]
    public class HIMSAAudiometricStandardAlternateBinauralLoudnessBalanceAudiogram
    {
        private AudioMetricMeasurementConditions_Type _audMeasurementConditions;

        private List<TonePoints_Type> _alternateBinauralLoudnessBalancePoints;

        public HIMSAAudiometricStandardAlternateBinauralLoudnessBalanceAudiogram()
        {
            this._alternateBinauralLoudnessBalancePoints = new List<TonePoints_Type>();
            this._audMeasurementConditions = new AudioMetricMeasurementConditions_Type();
        }

        public AudioMetricMeasurementConditions_Type AudMeasurementConditions
        {
            get
            {
                return this._audMeasurementConditions;
            }
            set
            {
                this._audMeasurementConditions = value;
            }
        }

        [XmlElement("AlternateBinauralLoudnessBalancePoints")]
        public List<TonePoints_Type> AlternateBinauralLoudnessBalancePoints
        {
            get
            {
                return this._alternateBinauralLoudnessBalancePoints;
            }
            set
            {
                this._alternateBinauralLoudnessBalancePoints = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.0.30319.18408")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.himsa.com/Measurement/Audiogram")]
    public class HIMSAAudiometricStandardStengerAudiogram
    {
        private AudioMetricMeasurementConditions_Type _audMeasurementConditions;

        private List<TonePoints_Type> _stengerPoints;

        public HIMSAAudiometricStandardStengerAudiogram()
        {
            this._stengerPoints = new List<TonePoints_Type>();
            this._audMeasurementConditions = new AudioMetricMeasurementConditions_Type();
        }

        public AudioMetricMeasurementConditions_Type AudMeasurementConditions
        {
            get
            {
                return this._audMeasurementConditions;
            }
            set
            {
                this._audMeasurementConditions = value;
            }
        }

        [XmlElement("StengerPoints")]
        public List<TonePoints_Type> StengerPoints
        {
            get
            {
                return this._stengerPoints;
            }
            set
            {
                this._stengerPoints = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.0.30319.18408")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.himsa.com/Measurement/Audiogram")]
    public class HIMSAAudiometricStandardDifferenceLimenIntensity
    {
        private AudioMetricMeasurementConditions_Type _audMeasurementConditions;

        private List<DifferenceLimenIntensityPoint_Type> _differenceLimenIntensityPoints;

        public HIMSAAudiometricStandardDifferenceLimenIntensity()
        {
            this._differenceLimenIntensityPoints = new List<DifferenceLimenIntensityPoint_Type>();
            this._audMeasurementConditions = new AudioMetricMeasurementConditions_Type();
        }

        public AudioMetricMeasurementConditions_Type AudMeasurementConditions
        {
            get
            {
                return this._audMeasurementConditions;
            }
            set
            {
                this._audMeasurementConditions = value;
            }
        }

        [XmlElement("DifferenceLimenIntensityPoints")]
        public List<DifferenceLimenIntensityPoint_Type> DifferenceLimenIntensityPoints
        {
            get
            {
                return this._differenceLimenIntensityPoints;
            }
            set
            {
                this._differenceLimenIntensityPoints = value;
            }
        }
    }

    [GeneratedCode("System.Xml", "4.0.30319.18408")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.himsa.com/Measurement/Audiogram")]
    public class HIMSAAudiometricStandardDifferenceLimenFrequency
    {
        private AudioMetricMeasurementConditions_Type _audMeasurementConditions;

        private List<DifferenceLimenFrequencyPoint_Type> _differenceLimenFrequencyPoints;

        public HIMSAAudiometricStandardDifferenceLimenFrequency()
        {
            this._differenceLimenFrequencyPoints = new List<DifferenceLimenFrequencyPoint_Type>();
            this._audMeasurementConditions = new AudioMetricMeasurementConditions_Type();
        }

        public AudioMetricMeasurementConditions_Type AudMeasurementConditions
        {
            get
            {
                return this._audMeasurementConditions;
            }
            set
            {
                this._audMeasurementConditions = value;
            }
        }

        [XmlElement("DifferenceLimenFrequencyPoints")]
        public List<DifferenceLimenFrequencyPoint_Type> DifferenceLimenFrequencyPoints
        {
            get
            {
                return this._differenceLimenFrequencyPoints;
            }
            set
            {
                this._differenceLimenFrequencyPoints = value;
            }
        }
    }
}
