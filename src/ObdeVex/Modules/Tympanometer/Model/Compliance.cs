/*
 * Represents a single compliance reading: a raw ComplVal and the ComplUnit it is measured in,
 * either of which may be null. Value and ToString turn the raw Arg1 into a scaled number by
 * dividing by the unit's Divisor. ToString also drops the last digit for cc and ml before
 * formatting. The binary form is the value's 4 bytes followed by the unit's 4 bytes. In XML,
 * WriteXml writes optional Unit and Value children in that order, and ReadXml expects the same
 * order.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace ObdeVex.Modules.Tympanometer.Model
{
    [Serializable]
    [DataContract(Name = "Compliance", Namespace = "https://www.bralera.com/")]
    public class Compliance : ICompliance
    {
        [DataMember]
        public ComplVal val; // the value of the compliance
        
        [DataMember]
        public ComplUnit unit; // Units of compliance

        /// <summary>
        /// NaN marks a missing value. With no unit the raw number is returned unscaled: Arg1 625 in
        /// ml gives 0.625, and with a null unit it gives 625.
        /// </summary>
        public float Value
        {
            get
            {
                if (val == null)
                    return float.NaN;
                float retVal = val.Arg1;
                if (unit != null)
                    retVal /= unit.Divisor;
                return retVal;
            }
        }

        /// <summary>
        /// Returns "-" when there is no value and the bare integer when there is no unit.
        /// </summary>
        public override string ToString()
        {
            if (val == null)
                return "-";

            if (unit == null)
                return val.Arg1.ToString();
            
            int vl = val.Arg1;
            // Codes 1 and 2 are cc and ml. Integer division truncates toward zero, so 625 becomes
            // 620 and -625 becomes -620.
            if ((unit.ArgUnit1 == 1) || (unit.ArgUnit1 == 2))
            {
                vl = vl / 10; // this rounding shoud ONLY be done for cc and ml!!, 
                vl = vl * 10; // since the hardware may return say 62, but we cannot trust since it is an int!, so we need to acutally loose digits
            }
            
            float retVal = vl;
            retVal /= unit.Divisor;

            // Continuing the ml example, 620 / 1000 gives 0.62, shown as "0.62 ml". For mmho (code
            // 3) nothing is truncated, so 1234 becomes 1.234 and rounds to 1.23.
            retVal = (float)Math.Round(retVal, 2);

            var s = retVal.ToString() + " " + unit;
            return s;
        }

        internal Compliance() { }

        /// <summary>
        /// Create a compliance in ml (the internal volume hardware unit)
        /// </summary>
        public Compliance(Int16 amount)
        {
            val = new ComplVal(amount);
            // Shares the static ComplUnit.ul instance.
            unit = (ObdeVex.Modules.Tympanometer.Model.ComplUnit.ul);
        }

        public Compliance(ComplVal val, ComplUnit unit)
        {
            this.val = val;
            this.unit = unit;
        }

        /// <summary>
        /// Reads 4 bytes of ComplVal, then 4 bytes of ComplUnit, in the same order NoahSave writes
        /// them.
        /// </summary>
        public static Compliance NoahLoad(BinaryReader reader)
        {
            var cv = ObdeVex.Modules.Tympanometer.Model.ComplVal.NoahLoad(reader);
            var cu = ObdeVex.Modules.Tympanometer.Model.ComplUnit.NoahLoad(reader);
            return new Compliance(cv, cu);
        }

        /// <summary>
        /// Both val and unit must be set before saving, because each is dereferenced.
        /// </summary>
        public void NoahSave(BinaryWriter writer)
        {
            val.NoahSave(writer);
            unit.NoahSave(writer);
        }

        /// <summary>
        /// An empty element leaves both fields as they were, which is null after the internal
        /// constructor. Otherwise each child is optional, but Unit is checked before Value,
        /// matching the order WriteXml writes them.
        /// </summary>
        public void ReadXml(XmlReader xtr)
        {
            xtr.MoveToContent();

            var isEmptyElement = xtr.IsEmptyElement;
            xtr.ReadStartElement();

            if (isEmptyElement)
                return;

            if (xtr.Name == "Unit")
            {
                unit = new ComplUnit();
                unit.ReadXml(xtr);
            }
            if (xtr.Name == "Value")
            {
                val = new ComplVal();
                val.ReadXml(xtr);
            }
            xtr.ReadEndElement();
        }
        
        public IComplVal ComplVal
        {
            get { return val; }
        }
        
        public IComplUnit ComplUnit
        {
            get { return unit; }
        }

        public void WriteXml(XmlWriter xtw)
        {
            if (unit != null)
            {
                xtw.WriteStartElement("Unit");

                unit.WriteXml(xtw);

                xtw.WriteEndElement();
            }

            if (val != null)
            {
                xtw.WriteStartElement("Value");

                val.WriteXml(xtw);

                xtw.WriteEndElement();
            }
        }

        /// <summary>
        /// Value equality of both parts; two null fields count as equal through the static
        /// object.Equals.
        /// </summary>
        protected bool Equals(Compliance other)
        {
            return Equals(val, other.val) && Equals(unit, other.unit);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((Compliance)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return ((val != null ? val.GetHashCode() : 0) * 397) ^ (unit != null ? unit.GetHashCode() : 0);
            }
        }

        public XmlSchema GetSchema()
        {
            return null;
        }
    }
}
