/*
 * Holds the stimulus settings of one impedance measurement as seven short codes plus an optional
 * canal-volume Compliance. It moves them between three forms: a fixed binary layout through
 * NoahSave and NoahLoad, XML attributes through WriteXml and ReadXml, and data contract
 * serialization of the marked fields. The two binary methods must read and write the fields in the
 * same order. The XML methods match by attribute name, so their order is free. Equals and
 * GetHashCode both use the same eight fields.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace ObdeVex.Modules.Tympanometer.Model
{
    [Serializable]
    [DataContract(Name = "ImpMeasCond", Namespace = "https://www.bralera.com/")]
    public class ImpMeasCond : IImpMeasCond
    {
        [DataMember]
        public short signalLevel;
        [DataMember]
        public short signalType;
        [DataMember]
        public short signalOutput;
        [DataMember]
        public short frequency;
        [DataMember]
        public short pressure;
        [DataMember]
        public short probeFreq;
        [DataMember]
        public short testType;
        /// <summary>
        /// Null means no canal volume is held; ReflexTest.ReflexTestWasPerformed reads and sets
        /// this null state through CanalVol.
        /// </summary>
        [DataMember]
        public Compliance canalVol;

        /// <summary>
        /// Writes seven Int16 values in this field order and then the Compliance record; NoahLoad
        /// reads the same order, so both methods must change together.
        /// </summary>
        public void NoahSave(BinaryWriter writer)
        {
            writer.Write(signalLevel);
            writer.Write(signalType);
            writer.Write(signalOutput);
            writer.Write(frequency);
            writer.Write(pressure);
            writer.Write(probeFreq);
            writer.Write(testType);
            // The binary layout has no null marker, so a missing canal volume is written as a
            // Compliance of 0, which keeps the record length fixed.
            if (canalVol == null)
            {
                Compliance nullCanal = new Compliance(0);
                nullCanal.NoahSave(writer);
            }
            else
            {
                canalVol.NoahSave(writer);
            }
        }

        /// <summary>
        /// Object initializer members are assigned in the order written, so the reads consume the
        /// stream exactly as NoahSave wrote it.
        /// </summary>
        public static ImpMeasCond NoahLoad(BinaryReader reader)
        {
            ImpMeasCond retVal = new ImpMeasCond
            {
                signalLevel = reader.ReadInt16(),
                signalType = reader.ReadInt16(),
                signalOutput = reader.ReadInt16(),
                frequency = reader.ReadInt16(),
                pressure = reader.ReadInt16(),
                probeFreq = reader.ReadInt16(),
                testType = reader.ReadInt16(),
                canalVol = Compliance.NoahLoad(reader)
            };
            return retVal;
        }

        /// <summary>
        /// The names are listed by position; the short fields hold plain codes and are not checked
        /// against these arrays.
        /// </summary>
        public static string[] signalTypes = new string[]
        { 
            "PureTone", "MultiTone", "NarrowBandNoise", "BroadBandNoise", "LowPassNoise", "HighPassNoise" 
        };
        public static string[] signalOutputs = new string[] { "Ipslateral", "Contralateral" };
        public static string[] testTypes = new string[]
        {
            "FixedLevel", "AutoThresholdSearch", "Sequence", "Multiplexed"
        };

        /// <summary>
        /// These explicit interface implementations are read-only views reachable only through an
        /// IImpMeasCond reference, while the public fields stay writable directly.
        /// </summary>
        short IImpMeasCond.SignalLevel
        {
            get
            {
                return signalLevel;
            }
        }
        short IImpMeasCond.Frequency
        {
            get
            {
                return frequency;
            }
        }
        short IImpMeasCond.Pressure
        {
            get
            {
                return pressure;
            }
        }
        short IImpMeasCond.ProbeFreq
        {
            get
            {
                return probeFreq;
            }
        }
        short IImpMeasCond.SignalType
        {
            get
            {
                return signalType;
            }
        }
        short IImpMeasCond.SignalOutput
        {
            get
            {
                return signalOutput;
            }
        }
        short IImpMeasCond.TestType
        {
            get
            {
                return testType;
            }
        }
        /// <summary>
        /// The setter casts to Compliance, so any other ICompliance implementation throws
        /// InvalidCastException, while null passes through and clears the canal volume.
        /// </summary>
        public ICompliance CanalVol
        {
            get
            {
                return canalVol;
            }
            set
            {
                canalVol = (Compliance)value;
            }
        }

        protected bool Equals(ImpMeasCond other)
        {
            return signalLevel == other.signalLevel && signalType == other.signalType && signalOutput == other.signalOutput && frequency == other.frequency && probeFreq == other.probeFreq && testType == other.testType && pressure == other.pressure && Equals(canalVol, other.canalVol);
        }
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact type match is required, so an instance of a derived type never equals a
            // base instance, even when the fields are equal.
            if (obj.GetType() != GetType())
                return false;
            return Equals((ImpMeasCond)obj);
        }
        /// <summary>
        /// Folds each field in as hash * 397 ^ next, in the order Equals compares them; a null
        /// canalVol contributes 0.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = signalLevel.GetHashCode();
            hash = (hash * 397) ^ signalType.GetHashCode();
            hash = (hash * 397) ^ signalOutput.GetHashCode();
            hash = (hash * 397) ^ frequency.GetHashCode();
            hash = (hash * 397) ^ probeFreq.GetHashCode();
            hash = (hash * 397) ^ testType.GetHashCode();
            hash = (hash * 397) ^ pressure.GetHashCode();
            hash = (hash * 397) ^ (canalVol != null ? canalVol.GetHashCode() : 0);
            return hash;
        }
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Expects the reader to be already on the element. Every attribute is required: a missing
        /// one yields null, and short.Parse then throws. probeFreq is stored under the name
        /// probeFrequency, matching WriteXml.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            signalLevel = short.Parse(reader.GetAttribute("signalLevel"));
            frequency = short.Parse(reader.GetAttribute("frequency"));
            pressure = short.Parse(reader.GetAttribute("pressure"));
            probeFreq = short.Parse(reader.GetAttribute("probeFrequency"));
            signalType = short.Parse(reader.GetAttribute("signalType"));
            signalOutput = short.Parse(reader.GetAttribute("signalOutput"));
            testType = short.Parse(reader.GetAttribute("testType"));

            // An empty element means no canal volume was written, and canalVol is left as it was,
            // which is null on a freshly constructed instance.
            if (reader.IsEmptyElement)
            {
                reader.ReadStartElement();
            }
            else
            {
                reader.ReadStartElement();
                canalVol = new Compliance();
                canalVol.ReadXml(reader);
                reader.ReadEndElement();
            }
        }

        public void WriteXml(XmlWriter xtw)
        {
            xtw.WriteAttributeString("signalLevel", signalLevel.ToString());
            xtw.WriteAttributeString("frequency", frequency.ToString());
            xtw.WriteAttributeString("pressure", pressure.ToString());
            xtw.WriteAttributeString("probeFrequency", probeFreq.ToString());
            xtw.WriteAttributeString("signalType", signalType.ToString());
            xtw.WriteAttributeString("signalOutput", signalOutput.ToString());
            xtw.WriteAttributeString("testType", testType.ToString());
            // A null canalVol writes no child element, which ReadXml then sees as an empty
            // element.
            if (canalVol != null)
            {
                xtw.WriteStartElement("CanalVol");
                canalVol.WriteXml(xtw);
                xtw.WriteEndElement();
            }
        }

        public override string ToString()
        {
            return
                $"SignalLevel: {signalLevel}, SignalType: {signalType}, SignalOutput: {signalOutput}, Frequency: {frequency}, Pressure: {pressure}, ProbeFreq: {probeFreq}, TestType: {testType}, CanalVol: {canalVol}";
        }
    }
}
