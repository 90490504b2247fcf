/*
 * Holds three short measurement settings (sweep speed, record mode and probe frequency) and moves
 * them between a six-byte binary record, XML attributes and data contract members. The binary
 * record is the three Int16 values in field order, read back in the same order. Equals and
 * GetHashCode both cover exactly these three fields.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace ObdeVex.Modules.Tympanometer.Model
{
    [Serializable]
    [DataContract(Name = "TyMeasCond", Namespace = "https://www.bralera.com/")]
    public class TyMeasCond : ITyMeasCond
    {
        [DataMember]
        public short sweepSpeed;
        [DataMember]
        public short recordMode;
        [DataMember]
        public short probeFreq;

        public TyMeasCond()
        {
        }

        public TyMeasCond(short sweepSpeed, short recordMode, short probeFreq)
        {
            this.sweepSpeed = sweepSpeed;
            this.recordMode = recordMode;
            this.probeFreq = probeFreq;
        }

        /// <summary>
        /// Constructor arguments are evaluated left to right, so the values are read as sweepSpeed,
        /// recordMode, probeFreq, matching NoahSave.
        /// </summary>
        public static TyMeasCond NoahLoad(BinaryReader reader)
        {
            return new TyMeasCond(reader.ReadInt16(), reader.ReadInt16(), reader.ReadInt16());
        }

        public void NoahSave(BinaryWriter writer)
        {
            writer.Write(sweepSpeed);
            writer.Write(recordMode);
            writer.Write(probeFreq);
        }
        public short SweepSpeed
        {
            get
            {
                return sweepSpeed;
            }
        }
        public short RecordMode
        {
            get
            {
                return recordMode;
            }
        }
        public short ProbeFreq
        {
            get
            {
                return probeFreq;
            }
        }

        /// <summary>
        /// The names are listed by position; recordMode is a plain code and is not checked against
        /// them.
        /// </summary>
        public static string[] recordModes = new string[] { "Compensated", "NonCompensated" };

        protected bool Equals(TyMeasCond other)
        {
            return sweepSpeed == other.sweepSpeed && recordMode == other.recordMode && probeFreq == other.probeFreq;
        }
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType())
                return false;
            return Equals((TyMeasCond)obj);
        }
        /// <summary>
        /// Folds the fields in as hash * 397 ^ next, in the same order Equals compares them.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = sweepSpeed.GetHashCode();
            hash = (hash * 397) ^ recordMode.GetHashCode();
            hash = (hash * 397) ^ probeFreq.GetHashCode();
            return hash;
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the three attributes and then consumes the start tag; a missing attribute makes
        /// Int16.Parse throw. The attribute here is named probeFreq, unlike the probeFrequency used
        /// by ImpMeasCond.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();
            sweepSpeed = Int16.Parse(reader.GetAttribute("sweepSpeed"));
            recordMode = Int16.Parse(reader.GetAttribute("recordMode"));
            probeFreq = Int16.Parse(reader.GetAttribute("probeFreq"));
            reader.ReadStartElement();
        }

        /// <summary>
        /// Writes attributes only, onto the element the caller has opened; ReadXml reads them back
        /// by name, so the order does not matter.
        /// </summary>
        public void WriteXml(XmlWriter xtw)
        {
            xtw.WriteAttributeString("sweepSpeed", sweepSpeed.ToString());
            xtw.WriteAttributeString("recordMode", recordMode.ToString());
            xtw.WriteAttributeString("probeFreq", probeFreq.ToString());
        }

        public override string ToString()
        {
            return $"SweepSpeed: {sweepSpeed}, RecordMode: {recordMode}, ProbeFreq: {probeFreq}";
        }
    }
}
