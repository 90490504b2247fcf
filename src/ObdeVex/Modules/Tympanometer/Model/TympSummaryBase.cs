/*
 * Holds the shared summary values (ear canal volume, maximum compliance, peak pressure and
 * gradient) and writes or reads them as one XML element. WriteXml puts peakPressure in an
 * attribute and the other three in subelements in a fixed order. ReadXml reads them back in that
 * order but leaves the end tag for the caller. Two summaries are equal when all four fields
 * compare equal and both have the same runtime type.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ObdeVex.Modules.Tympanometer.Model
{
    [Serializable]
    public class TympSummaryBase
    {
        public Compliance EarCanalVolume;
        public Compliance MaximumCompliance;
        public short peakPressure;
        public Gradient Gradient;

        public virtual Optional<Compliance> MaxCompliance
        {
            get
            {
                return Optional<Compliance>.Of(MaximumCompliance);
            }
        }

        public virtual void WriteXml(XmlWriter xtw)
        {
            // The attribute comes first because no attribute can follow a subelement. A null value
            // in any of the three subelement fields throws here.
            xtw.WriteAttributeString("peakPressure", peakPressure.ToString());
            // write EarCanalVolume subelement
            xtw.WriteStartElement("EarCanalVolume");
            EarCanalVolume.WriteXml(xtw);
            xtw.WriteEndElement();

            // write MaximumCompliance subelement
            xtw.WriteStartElement("MaximumCompliance");
            MaximumCompliance.WriteXml(xtw);
            xtw.WriteEndElement();

            // write Gradient subelement
            xtw.WriteStartElement("Gradient");
            Gradient.WriteXml(xtw);
            xtw.WriteEndElement();
        }

        public virtual void ReadXml(XmlReader reader)
        {
            peakPressure = short.Parse(reader.GetAttribute("peakPressure"));
            // Subelements are read by position rather than by name, so they must appear in the
            // order WriteXml writes them.
            reader.ReadStartElement();
            EarCanalVolume = new Compliance();
            EarCanalVolume.ReadXml(reader);
            MaximumCompliance = new Compliance();
            MaximumCompliance.ReadXml(reader);
            Gradient = new Gradient();
            Gradient.ReadXml(reader);
        }

        protected bool Equals(TympSummaryBase other)
        {
            // The static Equals handles null fields and treats two nulls as equal.
            return Equals(this.Gradient, other.Gradient) && peakPressure == other.peakPressure && Equals(MaximumCompliance, other.MaximumCompliance) && Equals(EarCanalVolume, other.EarCanalVolume);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((TympSummaryBase)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // A null field adds 0, which matches the way Equals handles nulls.
                var hashCode = (this.Gradient != null ? this.Gradient.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ peakPressure.GetHashCode();
                hashCode = (hashCode * 397) ^ (MaximumCompliance != null ? MaximumCompliance.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (EarCanalVolume != null ? EarCanalVolume.GetHashCode() : 0);
                return hashCode;
            }
        }

        public override string ToString()
        {
            return string.Format("EarCanalVolume: {0}, MaximumCompliance: {1}, PeakPressure: {2}, Gradient: {3}", EarCanalVolume, MaximumCompliance, peakPressure, this.Gradient);
        }
    }
}
