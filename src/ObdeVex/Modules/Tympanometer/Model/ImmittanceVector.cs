/*
 * Holds one immittance sample as two raw 16-bit values, filled from a DataReader by Load or from
 * XML attributes by ReadXml, and written back by WriteXml. The Vector property turns the raw pair
 * into a PolarVector, and SubtractVectors uses it to remove a reference sample according to a
 * BaselineMode. Two samples are equal only when both stored shorts match.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ObdeVex.Modules.Tympanometer.Model
{
    [Serializable]
    public class ImmittanceVector : IXmlSerializable
    {
        public short Immittance;
        public short _phase;
        /// <summary>
        /// Reads immittance first and phase second, and this order must match the source data;
        /// swapping the two reads would exchange the values.
        /// </summary>
        public void Load(DataReader dataReader)
        {
            Immittance = dataReader.NextInt16();
            _phase = dataReader.NextInt16();
        }

        public Vector Vector
        {
            // Phase is divided by 8192 before use, so a stored phase of 4096 gives 0.5 as the
            // first argument. A new vector is built on every access.
            get { return new PolarVector(this._phase / 8192.0d, Immittance); }
        }

        public Vector SubtractVectors(ImmittanceVector reference, BaselineMode mode)
        {
            var refVector = reference.Vector;
            var thisVector = this.Vector;

            // The scalar (magnitude) modes subtract only the V components and pass 0 as the first
            // argument. The vector modes subtract the whole vectors. Any other mode returns this
            // vector without the reference.
            switch (mode)
            {
                case BaselineMode.BASELINE_200_SCALAR:
                case BaselineMode.BASELINE_400_SCALAR:
                    return new PolarVector(0.0d, thisVector.V - refVector.V);
                case BaselineMode.BASELINE_200_VECTOR:
                case BaselineMode.BASELINE_400_VECTOR:
                    return thisVector - refVector;
                default:
                    return this.Vector;
            }
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Both attributes are read before ReadStartElement, which moves the reader past the
            // start tag and its attributes. A missing attribute makes short.Parse throw.
            reader.MoveToContent();
            Immittance = short.Parse(reader.GetAttribute("i"));
            _phase = short.Parse(reader.GetAttribute("p"));
            reader.ReadStartElement();
            return;
        }

        /// <summary>
        /// Writes only attributes, so the caller must open and close the enclosing element.
        /// </summary>
        public void WriteXml(XmlWriter xtw)
        {
            xtw.WriteAttributeString("i", Immittance.ToString());
            xtw.WriteAttributeString("p", _phase.ToString());
        }

        protected bool Equals(ImmittanceVector other)
        {
            return _phase == other._phase && Immittance == other.Immittance;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((ImmittanceVector) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (_phase.GetHashCode() * 397) ^ Immittance.GetHashCode();
            }
        }

        public override string ToString()
        {
            return string.Format("Immittance: {0}, Phase: {1}", Immittance, _phase);
        }
    }
}
