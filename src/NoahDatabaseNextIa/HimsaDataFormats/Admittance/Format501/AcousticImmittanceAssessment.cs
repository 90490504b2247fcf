// The HIMSA admittance data standard, format 501: only the members the program's converter fills
// (TympTestToHimsa501FormatConverter). The schema itself is not here; the names follow the converter.
namespace NoahDatabaseNextIa.HimsaDataFormats.Admittance.Format501 {
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using IA.Common.CommonTools;

    /// <summary>
    /// The tympanogram of one ear.
    /// </summary>
    [XmlType(AnonymousType=true, Namespace="http://www.himsa.com/Measurement/Admittance")]
    [XmlRoot(Namespace="http://www.himsa.com/Measurement/Admittance", IsNullable=false)]
    public class AcousticImmittanceAssessment {

        public Tympanogram_Type Tympanogram { get; set; } = new Tympanogram_Type();

        [XmlAttribute(DataType="integer")]
        public string Version { get; set; } = "501";

        public byte[] ToByteArray()
        {
            return SerializeWrapper<AcousticImmittanceAssessment>.Save(this);
        }
    }

    [XmlType(Namespace="http://www.himsa.com/Measurement/Admittance")]
    public class Tympanogram_Type {

        public EarSide_Type Ear { get; set; }

        /// <summary>
        /// The probe tone in Hz.
        /// </summary>
        public int ProbeFrequency { get; set; }

        /// <summary>
        /// The unit of the compliance values ("ml", "mmho"...).
        /// </summary>
        public string ComplianceUnit { get; set; }

        /// <summary>
        /// The pressure of the peak in daPa.
        /// </summary>
        public int PeakPressure { get; set; }

        public decimal? PeakCompliance { get; set; }

        public decimal? EarCanalVolume { get; set; }

        /// <summary>
        /// The tympanogram type ("A", "AD", "B"...; "-" for none).
        /// </summary>
        public string TympanogramType { get; set; }

        [XmlElement("Point")]
        public List<TympanogramPoint_Type> Points { get; set; } = new List<TympanogramPoint_Type>();
    }

    [XmlType(Namespace="http://www.himsa.com/Measurement/Admittance")]
    public class TympanogramPoint_Type {

        /// <summary>
        /// The pressure in daPa.
        /// </summary>
        [XmlAttribute]
        public int Pressure { get; set; }

        [XmlAttribute]
        public decimal Compliance { get; set; }
    }

    [XmlType(Namespace="http://www.himsa.com/Measurement/Admittance")]
    public enum EarSide_Type {
        Left,
        Right,
    }
}
