/*
 * Extends the base summary with a peak-found flag, a raw pressure reading and a baseline
 * ImmittanceVector. Load decodes every field from a DataReader in a fixed order and picks the unit
 * of the maximum compliance from the probe frequency in the measurement conditions. ReadXml and
 * WriteXml mirror each other: first the derived attributes, then the base attribute and
 * subelements, then a Baseline subelement. When the flag is zero, MaxCompliance and Peak report no
 * peak, even though a compliance value is still stored.
 */
using System;

using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ObdeVex.Modules.Tympanometer.Model
{
    [Serializable]
    public class TympSummary : TympSummaryBase, IXmlSerializable
    {
        public ushort ValidPeakFound;
        public ushort AdcValueOfPeakPressure;
        public ImmittanceVector BaselineMmhos;

        public void Load(DataReader dataReader, TyMeasCond mc)
        {
            // Fields are read in this fixed order, and reordering or skipping a read would shift
            // every later field.
            ValidPeakFound = dataReader.ReadUInt16();
            AdcValueOfPeakPressure = dataReader.ReadUInt16();
            peakPressure = dataReader.NextInt16();
            // The unsigned reading is cast to short, so a raw 65535 becomes -1 for the Gradient.
            Gradient = new Gradient((short)dataReader.ReadUInt16());
            BaselineMmhos = new ImmittanceVector();
            BaselineMmhos.Load(dataReader);
            EarCanalVolume = new Compliance(dataReader.NextInt16());

            // Only a probe frequency of exactly 226 stores the maximum compliance in ul. Every
            // other value uses mmho.
            if (mc.ProbeFreq == 226)
                MaximumCompliance = new Compliance(new ComplVal(dataReader.NextInt16()), ComplUnit.ul);
            else
                MaximumCompliance = new Compliance(new ComplVal(dataReader.NextInt16()), ComplUnit.mmho);
        }

        public override Optional<Compliance> MaxCompliance
        {
            get
            {
                // Any nonzero flag counts as a valid peak.
                if (ValidPeakFound == 0) return Optional<Compliance>.absent();
                return base.MaxCompliance;
            }
        }

        public Tuple<short, ICompliance> Peak
        {
            get
            {
                // Callers get null rather than a tuple when no peak was found. Otherwise the
                // pressure is paired with the stored maximum compliance.
                if (ValidPeakFound == 0) return null;
                return new Tuple<short, ICompliance>(peakPressure, MaxCompliance.Value);
            }
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();
            ValidPeakFound = ushort.Parse(reader.GetAttribute("validPeakFound"));
            AdcValueOfPeakPressure = ushort.Parse(reader.GetAttribute("adcValueOfPeakPressure"));
            // This class's own attributes are read first because the base call runs
            // ReadStartElement, which moves the reader past them.
            base.ReadXml(reader);

            BaselineMmhos = new ImmittanceVector();
            BaselineMmhos.ReadXml(reader);

            // Closes the summary element. The base ReadXml opens it but leaves it open after
            // reading its subelements.
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter xtw)
        {
            // These attributes must be written before base.WriteXml emits any subelement, because
            // XmlWriter accepts attributes only ahead of element content.
            xtw.WriteAttributeString("validPeakFound", ValidPeakFound.ToString());
            xtw.WriteAttributeString("adcValueOfPeakPressure", AdcValueOfPeakPressure.ToString());
            base.WriteXml(xtw);

            // write Baseline subelement
            xtw.WriteStartElement("Baseline");
            BaselineMmhos.WriteXml(xtw);
            xtw.WriteEndElement();
        }

        protected bool Equals(TympSummary other)
        {
            return base.Equals(other) && ValidPeakFound == other.ValidPeakFound && AdcValueOfPeakPressure == other.AdcValueOfPeakPressure && Equals(BaselineMmhos, other.BaselineMmhos);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((TympSummary)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = ValidPeakFound.GetHashCode();
                hashCode = (hashCode * 397) ^ AdcValueOfPeakPressure.GetHashCode();
                hashCode = (hashCode * 397) ^ (BaselineMmhos != null ? BaselineMmhos.GetHashCode() : 0);
                return hashCode;
            }
        }

        public override string ToString()
        {
            return string.Format("{0}, BaselineMmhos: {1}, AdcValueOfPeakPressure: {2}, ValidPeakFound: {3}", base.ToString(), BaselineMmhos, AdcValueOfPeakPressure, ValidPeakFound);
        }
    }
}
