/*
 * Bundles one reflex test: the measured ReflexCrv, a short result code and the ImpMeasCond
 * stimulus settings. NoahSave and NoahLoad chain the three binary records as curve, result,
 * conditions. The XML form writes the conditions before the curve, and each pair of methods must
 * keep its own order. Changing Result through its setter marks the test changed and raises
 * ReflexResultChanged, and a binary save clears that flag.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace ObdeVex.Modules.Tympanometer.Model
{
    [Serializable]
    [DataContract(Name = "ReflexTest", Namespace = "https://www.bralera.com/")]
    public class ReflexTest : IReflexTest
    {
        [DataMember]
        public ReflexCrv reflexCrv = new ReflexCrv();
        [DataMember]
        public short result;
        [DataMember]
        public ImpMeasCond impMeasCond;

        /// <summary>
        /// Raised only by the Result setter, with the new value, after HasChanged is set.
        /// </summary>
        public event ReflexResultChangedDelegate ReflexResultChanged;

        public ReflexTest()
        {
        }

        public bool HasReflexCurve
        {
            get { return reflexCrv != null && reflexCrv.ReflexPoints.Length > 0; }
        }
        /// <summary>
        /// Whether a test ran is tracked by whether the conditions hold a canal volume; setting
        /// true stores a zero Compliance. Both accessors dereference ImpMeasCond, so the conditions
        /// must be set first.
        /// </summary>
        public bool ReflexTestWasPerformed
        {
            get { return ImpMeasCond.CanalVol != null; }
            set
            {
                if (!value)
                {
                    ImpMeasCond.CanalVol = null;
                }
                else
                {
                    ImpMeasCond.CanalVol = new Compliance(0);
                }
            }
        }
        /// <summary>
        /// Set by the Result setter and cleared by NoahSave; other changes, such as replacing the
        /// curve or the conditions, do not set it.
        /// </summary>
        [DataMember]
        public bool HasChanged { get; private set; }

        public static ReflexTest NoahLoad(BinaryReader reader)
        {
            // Arguments are evaluated left to right, so the stream is read as curve, result,
            // conditions, the same order NoahSave writes.
            return new ReflexTest(ObdeVex.Modules.Tympanometer.Model.ReflexCrv.NoahLoad(reader), reader.ReadInt16(), ObdeVex.Modules.Tympanometer.Model.ImpMeasCond.NoahLoad(reader));
        }
        public void NoahSave(BinaryWriter writer)
        {
            reflexCrv.NoahSave(writer);
            writer.Write(result);
            impMeasCond.NoahSave(writer);
            HasChanged = false;
        }

        public ReflexTest(ImpMeasCond cond, ReflexCrv crv)
        {
            reflexCrv = crv;
            impMeasCond = cond;
            result = 0;
        }

        public ReflexTest(ReflexCrv crv, short result, ImpMeasCond cond)
        {
            reflexCrv = crv;
            impMeasCond = cond;
            this.result = result;
        }

        public IReflexCrv ReflexCrv
        {
            get { return reflexCrv; }
            set { reflexCrv = (ReflexCrv)value; }
        }

        public short Result
        {
            get { return result; }
            set
            {
                if (result == value)
                {
                    return;
                }
                result = value;
                HasChanged = true;
                ReflexResultChanged?.Invoke(this, value);
            }
        }

        public IImpMeasCond ImpMeasCond
        {
            get { return impMeasCond; }
            set { impMeasCond = (ImpMeasCond)value; }
        }

        /// <summary>
        /// Scans the compliance values, scaled by 1/1000, starting from 0, so the result is never
        /// above 0. For example, Arg1 values 250 and -120 give -0.12, and an empty curve gives 0.
        /// </summary>
        public double YMin
        {
            get
            {
                double retVal = 0.0f;
                for (int i = 0; i < reflexCrv.ReflexPoints.Length; i++)
                {
                    double comp = reflexCrv.ReflexPoints[i].Compliance.Arg1 / 1000.0;
                    if (comp < retVal)
                    {
                        retVal = comp;
                    }
                }
                return retVal;
            }
        }
        /// <summary>
        /// Mirrors YMin from a start of 0, so the result is never below 0; the same values 250 and
        /// -120 give 0.25.
        /// </summary>
        public double YMax
        {
            get
            {
                double retVal = 0.0f;
                for (int i = 0; i < reflexCrv.ReflexPoints.Length; i++)
                {
                    double comp = reflexCrv.ReflexPoints[i].Compliance.Arg1 / 1000.0;
                    if (comp > retVal)
                    {
                        retVal = comp;
                    }
                }
                return retVal;
            }
        }
        public ReflexType Type
        {
            get
            {
                // A signalOutput code of 1 maps to Ipsilateral, and every other code maps to
                // Contralateral.
                if (impMeasCond.signalOutput == 1)
                {
                    return ReflexType.Ipsilateral;
                }
                return ReflexType.Contralateral;
            }
        }
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the result attribute from the test element, enters it, then reads the conditions
        /// and the curve in the order WriteXml writes them, replacing both with fresh instances.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            result = short.Parse(reader.GetAttribute("result"));
            reader.ReadStartElement();

            impMeasCond = new ImpMeasCond();
            impMeasCond.ReadXml(reader);
            reflexCrv = new ReflexCrv();
            reflexCrv.ReadXml(reader);

            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter xtw)
        {
            xtw.WriteAttributeString("result", result.ToString());

            xtw.WriteStartElement("ImpMeasCond");
            impMeasCond.WriteXml(xtw);
            xtw.WriteEndElement();

            xtw.WriteStartElement("ReflexCrv");
            reflexCrv.WriteXml(xtw);
            xtw.WriteEndElement();
        }

        protected bool Equals(ReflexTest other)
        {
            return Equals(reflexCrv, other.reflexCrv) && result == other.result && Equals(impMeasCond, other.impMeasCond);
        }
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType())
                return false;
            return Equals((ReflexTest)obj);
        }
        /// <summary>
        /// Combines the curve, the result and the conditions with multiply-by-397 and XOR inside
        /// unchecked, so overflow wraps instead of throwing; null parts add 0.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = (reflexCrv != null ? reflexCrv.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ result.GetHashCode();
                hashCode = (hashCode * 397) ^ (impMeasCond != null ? impMeasCond.GetHashCode() : 0);
                return hashCode;
            }
        }
        public override string ToString()
        {
            return $"ReflexCrv: {reflexCrv}, Result: {result}, ImpMeasCond: {impMeasCond}, HasChanged: {HasChanged}";
        }
    }
}
