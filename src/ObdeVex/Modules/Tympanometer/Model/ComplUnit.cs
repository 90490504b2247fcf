/*
 * Identifies the unit of a compliance value by an Int16 code (ArgUnit1) plus a second Int16
 * (ArgUnit2). ArgUnit2 is carried through binary, XML and equality but plays no part in display or
 * scaling. The code picks a display label in Txt and a scale factor in Divisor. The static ul,
 * daPa and mmho instances are shared presets built with ArgUnit2 of 0. The binary form is 4 bytes,
 * code first.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace ObdeVex.Modules.Tympanometer.Model
{
    [Serializable]
    [DataContract(Name = "ComplUnit", Namespace = "https://www.bralera.com/")]
    public class ComplUnit : IComplUnit
    {
        public const Int16 CubicCentiMetre_100 = 1; // written as cc
        public const Int16 MilliLitre_100 = 2; // written as ml
        public const Int16 Milli_mho = 3;
        public const Int16 Degree_3600 = 4;
        public const Int16 Deka_Pascal = 5;
        public static ComplUnit ul = new ComplUnit(MilliLitre_100); // result is measured in ul
        public static ComplUnit daPa = new ComplUnit(Deka_Pascal); // result is measured in decaPa
        public static ComplUnit mmho = new ComplUnit(Milli_mho); // result is measured in mmho

        internal ComplUnit() { }

        /// <summary>
        /// Same result as the one-argument constructor: ArgUnit2 is 0.
        /// </summary>
        public static ComplUnit FromUnitType(Int16 number)
        {
            return new ComplUnit(number, 0);
        }

        public static ComplUnit NoahLoad(BinaryReader reader)
        {
            // Arguments are evaluated left to right, so ArgUnit1 is read before ArgUnit2, which
            // matches NoahSave.
            return new ComplUnit(reader.ReadInt16(), reader.ReadInt16());
        }

        public void NoahSave(BinaryWriter writer)
        {
            writer.Write(ArgUnit1);
            writer.Write(ArgUnit2);
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public override string ToString()
        {
            return Txt(ArgUnit1);
        }

        /// <summary>
        /// Codes outside 1 to 5 give an empty label, so ToString returns "" for such a unit.
        /// </summary>
        protected string Txt(Int16 item)
        {
            switch (item)
            {
                case CubicCentiMetre_100: return "cc";
                case MilliLitre_100: return "ml";
                case Milli_mho: return "mƱ";
                case Degree_3600: return "deg";
                case Deka_Pascal: return "dPa";
            }
            return "";
        }

        /// <summary>
        /// Codes 1, 2 and 3 scale a raw value by 1/1000, so raw 625 in ml gives 0.625. Every other
        /// code, including degree and daPa, returns 1 and leaves values unchanged.
        /// </summary>
        public float Divisor
        {
            get
            {
                switch (ArgUnit1)
                {
                    case CubicCentiMetre_100: return 1000.0f;
                    case MilliLitre_100: return 1000.0f;
                    case Milli_mho: return 1000.0f;
                }
                return 1.0f;
            }
        }

        public ComplUnit(Int16 val)
        {
            ArgUnit1 = val;
        }

        public ComplUnit(Int16 val, Int16 val2)
        {
            ArgUnit1 = val;
            ArgUnit2 = val2;
        }

        /// <summary>
        /// Both arg1 and arg2 attributes are required, since a missing one makes Int16.Parse throw.
        /// ReadStartElement runs after the attributes are read and consumes the empty Unit element
        /// that WriteXml produces.
        /// </summary>
        public void ReadXml(XmlReader xtr)
        {
            xtr.MoveToContent();

            var arg = xtr.GetAttribute("arg1");
            this.ArgUnit1 = Int16.Parse(arg);

            var arg2 = xtr.GetAttribute("arg2");
            this.ArgUnit2 = Int16.Parse(arg2);

            xtr.ReadStartElement();
        }

        public void WriteXml(XmlWriter xtw)
        {
            xtw.WriteAttributeString("arg1", ArgUnit1.ToString());
            xtw.WriteAttributeString("arg2", ArgUnit2.ToString());
        }
        
        [DataMember]
        public Int16 ArgUnit1 { get; private set; }
        
        [DataMember]
        public Int16 ArgUnit2 { get; private set; }

        /// <summary>
        /// Both codes take part, so a unit loaded with a nonzero ArgUnit2 is not equal to the
        /// matching preset such as ComplUnit.ul.
        /// </summary>
        protected bool Equals(ComplUnit other)
        {
            return ArgUnit1 == other.ArgUnit1 && ArgUnit2 == other.ArgUnit2;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((ComplUnit)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (ArgUnit1.GetHashCode() * 397) ^ ArgUnit2.GetHashCode();
            }
        }
    }
}
