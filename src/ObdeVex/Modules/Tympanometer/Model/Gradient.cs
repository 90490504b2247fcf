/*
 * Stores a gradient reading as a ComplVal plus a bare Int16 unit code rather than a ComplUnit. The
 * binary form is the value's 4 bytes then the 2-byte unit code. In XML the unit is an attribute
 * and the value is an optional Val child, omitted when the value is null.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace ObdeVex.Modules.Tympanometer.Model
{
    [Serializable]
    [DataContract(Name = "Gradient", Namespace = "https://www.bralera.com/")]
    public class Gradient : IGradient
    {
        [DataMember]
        public ComplVal gradientVal;

        [DataMember]
        public Int16 gradientunit;

        internal Gradient() { }

        /// <summary>
        /// Takes the unit first. The private constructor takes the same two types in the reverse
        /// order, and overload resolution chooses between them by argument order.
        /// </summary>
        public Gradient(Int16 unit, ComplVal val)
        {
            gradientunit = unit;
            gradientVal = val;
        }

        /// <summary>
        /// The unit code is set to ComplUnit.Deka_Pascal (5), and the value's Arg2 is 0.
        /// </summary>
        public Gradient(Int16 gradient)
		{
            gradientVal = new ComplVal(gradient);
            gradientunit = ComplUnit.Deka_Pascal;
		}

        private Gradient(ComplVal gradientVal, Int16 gradientUnit)
        {
            this.gradientVal = gradientVal;
            gradientunit = gradientUnit;
        }

        public static Gradient NoahLoad(BinaryReader reader)
        {
            // Left-to-right evaluation reads the value before the unit code, which matches the
            // 6-byte layout NoahSave writes.
            return new Gradient(ComplVal.NoahLoad(reader), reader.ReadInt16());
        }

        public void NoahSave(BinaryWriter writer)
        {
            gradientVal.NoahSave(writer);
            writer.Write(gradientunit);
        }

        public IComplVal GradientVal
        {
            get { return gradientVal; }
        }

        public int GradientUnit
        {
            get { return gradientunit; }
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// The unit attribute is required. For an empty element gradientVal keeps its earlier
        /// value; otherwise exactly one Val child is read before the end tag.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();

            var outp = reader.GetAttribute("unit");
            gradientunit = Int16.Parse(outp);

            var isEmptyElement = reader.IsEmptyElement;
            reader.ReadStartElement();

            if (!isEmptyElement)
            {
                // <Val arg1=”-1366” arg2=”0”/>
                gradientVal = new ComplVal();
                gradientVal.ReadXml(reader);
                
                reader.ReadEndElement();
            }
        }

        public void WriteXml(XmlWriter xtw)
        {
            xtw.WriteAttributeString("unit", gradientunit.ToString());
            if (gradientVal != null)
            {
                xtw.WriteStartElement("Val");

                gradientVal.WriteXml(xtw);

                xtw.WriteEndElement();
            }
        }

        protected bool Equals(Gradient other)
        {
            return Equals(gradientVal, other.gradientVal) && gradientunit == other.gradientunit;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((Gradient)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return ((gradientVal != null ? gradientVal.GetHashCode() : 0) * 397) ^ gradientunit.GetHashCode();
            }
        }

        /// <summary>
        /// Shows only Arg1, or an empty string when there is no value; the unit is never printed.
        /// </summary>
        public override string ToString()
        {
            return gradientVal != null ? gradientVal.Arg1.ToString() : string.Empty;
        }
    }
}
