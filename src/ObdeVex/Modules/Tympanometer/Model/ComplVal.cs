/*
 * Holds a pair of Int16 values. Arg1 carries the reading that curves, compliances and gradients
 * scale and display, and Arg2 is kept through serialization and equality. The pair serializes as 4
 * bytes with Arg1 first, or as arg1/arg2 attributes on an empty element.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace ObdeVex.Modules.Tympanometer.Model
{
    [Serializable]
    [DataContract(Name = "ComplVal", Namespace = "https://www.bralera.com/")]
    public class ComplVal : IComplVal
    {
        internal ComplVal() { }

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Arg2 defaults to 0, the same as in every single-value construction in these files.
        /// </summary>
        public ComplVal(Int16 value)
        {
            this.Arg1 = value;
            this.Arg2 = 0;
        }

        public ComplVal(Int16 value, Int16 value2)
        {
            Arg1 = value;
            Arg2 = value2;
        }

        /// <summary>
        /// Reads both attributes first, then ReadStartElement steps past the element, which
        /// WriteXml leaves empty. Both attributes must be present for Int16.Parse to succeed.
        /// </summary>
        public void ReadXml(XmlReader xtr)
        {
            xtr.MoveToContent();

            var arg = xtr.GetAttribute("arg1");
            this.Arg1 = Int16.Parse(arg);

            var arg2 = xtr.GetAttribute("arg2");
            this.Arg2 = Int16.Parse(arg2);

            xtr.ReadStartElement();
        }

        public void NoahSave(BinaryWriter writer)
        {
            writer.Write(Arg1);
            writer.Write(Arg2);
        }

        public static ComplVal NoahLoad(BinaryReader reader)
        {
            // Left-to-right argument evaluation reads Arg1 before Arg2, in the same order NoahSave
            // writes them.
            return new ComplVal(reader.ReadInt16(), reader.ReadInt16());
        }

        [DataMember]
        public Int16 Arg1
        {
            get;
            private set;
        }

        [DataMember]
        public Int16 Arg2
        {
            get;
            private set;
        }

        public void WriteXml(XmlWriter xtw)
        {
            xtw.WriteAttributeString("arg1", Arg1.ToString());
            xtw.WriteAttributeString("arg2", Arg2.ToString());
        }

        /// <summary>
        /// Value equality over both fields. GetHashCode combines the same two fields, so equal
        /// values hash alike.
        /// </summary>
        protected bool Equals(ComplVal other)
        {
            return Arg1 == other.Arg1 && Arg2 == other.Arg2;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((ComplVal)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (Arg1.GetHashCode() * 397) ^ Arg2.GetHashCode();
            }
        }

        public override string ToString()
        {
            return string.Format("Arg1: {0}, Arg2: {1}", Arg1, Arg2);
        }
    }
}
