// The HIMSA audiogram data standard, format 502: only the members the program's converter fills
// (AudiometryTestToHimsa502FormatConverter), named as in the generated format-500 classes of this part.
// The schema itself is not here.
namespace HIMSA.AudioSession.Format502 {
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [XmlType(AnonymousType=true, Namespace="http://www.himsa.com/Measurement/Audiogram")]
    [XmlRoot(Namespace="http://www.himsa.com/Measurement/Audiogram", IsNullable=false)]
    public class HIMSAAudiometricStandard {

        [XmlElement("ToneThresholdAudiogram")]
        public List<HIMSAAudiometricStandardToneThresholdAudiogram> ToneThresholdAudiogram { get; set; } = new List<HIMSAAudiometricStandardToneThresholdAudiogram>();

        [XmlAttribute(DataType="integer")]
        public string Version { get; set; } = "502";
    }

    [XmlType(AnonymousType=true, Namespace="http://www.himsa.com/Measurement/Audiogram")]
    public class HIMSAAudiometricStandardToneThresholdAudiogram {

        public AudioMetricMeasurementConditions_Type AudMeasurementConditions { get; set; } = new AudioMetricMeasurementConditions_Type();

        [XmlElement("TonePoints")]
        public List<TonePoints_Type> TonePoints { get; set; } = new List<TonePoints_Type>();
    }

    [XmlType(Namespace="http://www.himsa.com/Measurement/Audiogram")]
    public class AudioMetricMeasurementConditions_Type {

        public SignalOutput_Type StimulusSignalOutput { get; set; }
    }

    [XmlType(Namespace="http://www.himsa.com/Measurement/Audiogram")]
    public class TonePoints_Type {

        [XmlElement(DataType="integer")]
        public string StimulusFrequency { get; set; }

        public decimal StimulusLevel { get; set; }

        public PointStatus_Type TonePointStatus { get; set; }
    }

    /// <summary>
    /// The transducer and ear a signal goes to.
    /// </summary>
    [XmlType(Namespace="http://www.himsa.com/Measurement/Audiogram")]
    public enum SignalOutput_Type {
        AirConductorLeft,
        AirConductorRight,
        AirConductorBinaural,
        BoneConductorLeft,
        BoneConductorRight,
        BoneConductorBinaural,
        FreeFieldLeft,
        FreeFieldRight,
        FreeFieldBinaural,
    }

    /// <summary>
    /// Whether the patient answered at the point's level.
    /// </summary>
    [XmlType(Namespace="http://www.himsa.com/Measurement/Audiogram")]
    public enum PointStatus_Type {
        Normal,
        NoResponse,
    }
}
