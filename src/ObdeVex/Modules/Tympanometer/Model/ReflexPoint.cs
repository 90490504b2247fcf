/*
 * Represents one sample of a reflex curve: a short time paired with a ComplVal compliance. It can
 * be read and written as binary, as an XML element with a time attribute and a Compliance child,
 * or through data contract members. The binary form is the Int16 time followed by the ComplVal
 * record, read back in the same order. Equality and hashing use both values.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace ObdeVex.Modules.Tympanometer.Model
{
    [Serializable]
    [DataContract(Name = "ReflexPoint", Namespace = "https://www.bralera.com/")]
    public class ReflexPoint : IReflexPoint
    {
        [DataMember]
        public ComplVal compliance;

        public void NoahSave(BinaryWriter writer)
        {
            writer.Write(Time);
            compliance.NoahSave(writer);
        }

        /// <summary>
        /// Used by NoahLoad and by ReflexCrv.ReadXml, which fill Time and compliance after
        /// construction.
        /// </summary>
        internal ReflexPoint()
        {
        }
        public ReflexPoint(short time, ComplVal compliance)
        {
            Time = time;
            this.compliance = compliance;
        }

        [DataMember]
        public short Time { get; private set; }
        public IComplVal Compliance
        {
            get { return compliance; }
        }

        public static ReflexPoint NoahLoad(BinaryReader reader)
        {
            // Initializer members are assigned in the order written, so the time is read before
            // the compliance record, matching NoahSave.
            ReflexPoint retVal = new ReflexPoint {Time = reader.ReadInt16(), compliance = ComplVal.NoahLoad(reader)};
            return retVal;
        }
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the time attribute from the point's element, enters the element, reads the
        /// compliance child and consumes the end tag, so the reader finishes just after this point.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();
            Time = short.Parse(reader.GetAttribute("time"));
            reader.ReadStartElement();
            compliance = new ComplVal();
            compliance.ReadXml(reader);
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter xtw)
        {
            xtw.WriteAttributeString("time", Time.ToString());
            xtw.WriteStartElement("Compliance");
            compliance.WriteXml(xtw);
            xtw.WriteEndElement();
        }

        protected bool Equals(ReflexPoint other)
        {
            return Time == other.Time && Equals(compliance, other.compliance);
        }
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType())
                return false;
            return Equals((ReflexPoint)obj);
        }
        public override int GetHashCode()
        {
            return (Time.GetHashCode() * 397) ^ (compliance != null ? compliance.GetHashCode() : 0);
        }
        public override string ToString()
        {
            return $"Compliance: {compliance}, Time: {Time}";
        }
    }
}
