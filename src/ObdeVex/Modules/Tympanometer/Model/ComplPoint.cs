/*
 * Represents one sample of a compliance curve: a signed 16-bit pressure and a ComplVal amplitude.
 * A pressure of Int16.MaxValue is reserved to mark an unused slot. The binary form is 6 bytes with
 * the pressure first, and in XML the pressure is an attribute with a Compliance child.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace ObdeVex.Modules.Tympanometer.Model
{
    [Serializable]
    [DataContract(Name = "ComplPoint", Namespace = "https://www.bralera.com/")]
    public class ComplPoint : IComplPoint
    {
        internal ComplPoint()
        {
        }

        public ComplPoint(Int16 pressure, Int16 compliance)
        {
            Pressure = pressure;
            this.compliance = new ComplVal(compliance);
        }

        public ComplPoint(Int16 pressure, ComplVal compliance)
        {
            Pressure = pressure;
            this.compliance = compliance;
        }
        
        [DataMember]
        public Int16 Pressure { get; private set; } // Input signal of Pa.

        [DataMember]
        public ComplVal compliance; //Amplitude measured in ComplUnit.

        /// <summary>
        /// A point with any other pressure counts as valid, and a real reading at 32767 would also
        /// be treated as padding.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (Pressure == 32767) 
                    return false; // this point here is invalid, and so is the Gradient at the point (which has this point in one side).
                return true;
            }
        }

        /// <summary>
        /// Saved as pressure 32767 with compliance 0/0. ComplCrv pads its binary record with this
        /// one shared instance.
        /// </summary>
        public static ComplPoint POINT_NOT_USED = new ComplPoint(32767, new ComplVal(0)); // max Int16, or Int16.MaxValue

        public void NoahSave(BinaryWriter writer)
        {
            writer.Write(Pressure);
            compliance.NoahSave(writer);
        }

        public static ComplPoint NoahLoad(BinaryReader reader)
        {
            // C# evaluates arguments left to right, so the pressure is read before the ComplVal,
            // in the same order NoahSave writes them.
            return new ComplPoint(reader.ReadInt16(), ComplVal.NoahLoad(reader));
        }

        public IComplVal Compliance
        {
            get { return compliance; }
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads only the pressure attribute, because IsValid is recomputed from the pressure and
        /// the valid attribute written by WriteXml is not read back. The ComplVal is read from the
        /// child element before the point's end tag is consumed.
        /// </summary>
        public void ReadXml(XmlReader xtr)
        {
            xtr.MoveToContent();

            var pres = xtr.GetAttribute("pressure");
            this.Pressure = short.Parse(pres);
            xtr.ReadStartElement();

            this.compliance = new ComplVal();
            compliance.ReadXml(xtr);

            xtr.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("valid", this.IsValid.ToString());

            writer.WriteAttributeString("pressure", this.Pressure.ToString());
            writer.WriteStartElement("Compliance");
            compliance.WriteXml(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Compares the pressure, and compares the compliance by value through ComplVal.Equals.
        /// </summary>
        protected bool Equals(ComplPoint other)
        {
            return Pressure == other.Pressure && Equals(compliance, other.compliance);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((ComplPoint)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (Pressure.GetHashCode() * 397) ^ (compliance != null ? compliance.GetHashCode() : 0);
            }
        }
    }
}
