/*
 * Holds one tympanometry test record, exposed through ITympTest: peak compliance, ear canal
 * volume, gradient, middle-ear pressure and resonance frequency, a classification result,
 * measurement conditions, a compliance curve and a list of reflex tests. Create picks a subclass
 * by data format version and passes the reader to that subclass's virtual Load. NoahSave and
 * NoahLoad write and read the same fields in one fixed binary order, and WriteXml and the
 * XmlReader constructor round-trip a reduced XML form. The reflex helpers filter the reflexes list
 * by type, stimulus level and frequency, and HasChanged combines the local flag with each reflex's
 * own flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ObdeVex.Modules.Tympanometer.Model
{
    /// <summary>
    /// The KnownType list lets DataContract serialization accept the listed subclasses and
    /// ReflexTest wherever a TympTest is declared.
    /// </summary>
    [Serializable]
    [DataContract(Name = "TympTest", Namespace = "https://www.bralera.com/")]
    [KnownType(typeof (TympTest11))]
    [KnownType(typeof (TympTest6))]
    [KnownType(typeof (TympTest8))]
    [KnownType(typeof(TympTestExt))]
    [KnownType(typeof (ReflexTest))]
    public class TympTest : ITympTest
    {
        [DataMember] public Compliance maxCompl;
        [DataMember] public Compliance canalVolume;
        [DataMember] public Gradient gradient;
        [DataMember] public short pressure;
        [DataMember] public short resFreq;
        [DataMember] public TympTestResult? result;
        [DataMember] public TyMeasCond measCond;
        [DataMember] public ComplCrv complCrv;
        /// <summary>
        /// The ITympTest.Result setter sets this flag and NoahSave clears it; reflexes keep their
        /// own flags, and HasChanged checks those as well.
        /// </summary>
        [DataMember] public bool _hasChanged;
        [DataMember] public List<ReflexTest> reflexes = new List<ReflexTest>();
        /// <summary>
        /// Subclass Load implementations assign this, for example TympTest11; the base class never
        /// assigns it.
        /// </summary>
        [DataMember] public DataFormatVersionInfo VersionInfo { get; set; }


        /// <summary>
        /// The attributes are read first because GetAttribute only works while the reader sits on
        /// the start tag. The reader then enters the element, and only if the first child is
        /// MaxCompl does it read that child and call ReadEndElement and ReadStartElement.
        /// </summary>
        protected TympTest(XmlReader reader)
        {
            // A missing or unknown result name maps to Invalid through ResultValue, while
            // Int16.Parse throws if either pressure attribute is missing or is not a number.
            result = (TympTestResult) ResultValue(reader.GetAttribute("result"));
            pressure = Int16.Parse(reader.GetAttribute("midEarPressure"));
            resFreq = Int16.Parse(reader.GetAttribute("midEarResonanceFrequency"));

            reader.ReadStartElement();

            if (reader.Name == "MaxCompl")
            {
                maxCompl = new Compliance();
                maxCompl.ReadXml(reader);
                reader.ReadEndElement();
                reader.ReadStartElement();
            }
        }

        /// <summary>
        /// Builds a new list on every call, so adding to the returned list does not change
        /// reflexes.
        /// </summary>
        public IList<IReflexTest> ReflexTests
        {
            get
            {
                IList<IReflexTest> ret = new List<IReflexTest>();
                foreach (ReflexTest r in reflexes)
                    ret.Add(r);
                return ret;
            }
        }

        /// <summary>
        /// Pairs the stored middle-ear pressure with maxCompl; the pressure is not looked up on the
        /// curve.
        /// </summary>
        public Tuple<short, ICompliance> Peak
        {
            get
            {
                ICompliance iCompliance = maxCompl;
                return new Tuple<short, ICompliance>(pressure, iCompliance);
            }
        }
        public bool HasReflexes => reflexes != null && reflexes.Count > 0;

        public string ResultString
        {
            get
            {
                // This is the inverse of ResultValue for the seven named results; null, Invalid
                // and any other value fall through to "-".
                if (result == TympTestResult.A)
                    return "A";
                if (result == TympTestResult.AD)
                    return "AD";
                if (result == TympTestResult.AS)
                    return "AS";
                if (result == TympTestResult.B)
                    return "B";
                if (result == TympTestResult.C)
                    return "C";
                if (result == TympTestResult.D)
                    return "D";
                if (result == TympTestResult.E)
                    return "E";

                return "-";
            }
        }


        /// <summary>
        /// The match is exact and case-sensitive, so "a", "" or a null string all become Invalid.
        /// For example, a null result written by WriteXml becomes an empty attribute and reads back
        /// as Invalid.
        /// </summary>
        protected short ResultValue(string s)
        {
            switch (s)
            {
                case "A":
                    return ((short) TympTestResult.A);
                case "AD":
                    return ((short) TympTestResult.AD);
                case "AS":
                    return ((short) TympTestResult.AS);
                case "B":
                    return ((short) TympTestResult.B);
                case "C":
                    return ((short) TympTestResult.C);
                case "D":
                    return ((short) TympTestResult.D);
                case "E":
                    return ((short) TympTestResult.E);

                default:
                    return ((short) TympTestResult.Invalid);
            }
        }

        /// <summary>
        /// Returns true when this test's own flag is set or when any reflex reports a change;
        /// reflexes must not be null here.
        /// </summary>
        public bool HasChanged
        {
            get
            {
                if (_hasChanged)
                    return true;

                foreach (var reflexTest in reflexes)
                    if (reflexTest.HasChanged == true)
                        return true;

                return false;
            }
        }

        /// <summary>
        /// Validity is encoded as a nonzero probe frequency. Setting false zeroes it, and setting
        /// true does nothing, so this property cannot make an invalidated test valid again.
        /// </summary>
        public bool TestIsValid
        {
            get { return measCond.ProbeFreq != 0; }
            set
            {
                if (value == false)
                    measCond.probeFreq = 0;
            }
        }

        /// <summary>
        /// Fields are written in exactly the order NoahLoad reads them, so changing either method
        /// alone breaks the format. The member objects and result must be set, because casting a
        /// null nullable result to short throws. Reflexes are not written, and their change flags
        /// stay as they were.
        /// </summary>
        public void NoahSave(BinaryWriter writer)
        {
            complCrv.NoahSave(writer);
            maxCompl.NoahSave(writer);
            canalVolume.NoahSave(writer);
            gradient.NoahSave(writer);

            writer.Write(pressure);
            writer.Write(resFreq);
            writer.Write((short) result);

            measCond.NoahSave(writer);

            _hasChanged = false;
        }

        /// <summary>
        /// Always returns a plain TympTest, with no reflexes and no VersionInfo.
        /// </summary>
        public static TympTest NoahLoad(BinaryReader reader)
        {
            return new TympTest()
            {
                complCrv = ComplCrv.NoahLoad(reader),
                maxCompl = Compliance.NoahLoad(reader),
                canalVolume = Compliance.NoahLoad(reader),
                gradient = Gradient.NoahLoad(reader),
                pressure = reader.ReadInt16(),
                resFreq = reader.ReadInt16(),
                result = (TympTestResult) reader.ReadInt16(),
                measCond = TyMeasCond.NoahLoad(reader)
            };
        }

        public TympTest()
        {
        }

        /// <summary>
        /// Version 6 gives TympTest6, 11 gives TympTest11 and 12 through 15 give TympTestExt; every
        /// other value, for example 7 or 16, falls back to TympTest8, which then reads its own
        /// layout.
        /// </summary>
        public static TympTest Create(DataFormatVersionInfo dataFormatVersionInfo, DataReader reader)
        {
            TympTest tt;
            if (dataFormatVersionInfo.version == 6)
            {
                tt = new TympTest6();
            }
            else if (dataFormatVersionInfo.version == 11)
            {
                tt = new TympTest11();
            }
            else if (dataFormatVersionInfo.version >= 12 && dataFormatVersionInfo.version <= 15)
            {
                tt = new TympTestExt();
            }
            else
            {
                tt = new TympTest8();
            }
            tt.Load(dataFormatVersionInfo, reader);
            return tt;
        }

        /// <summary>
        /// Does nothing in the base class; each subclass reads its own binary layout here.
        /// </summary>
        internal virtual void Load(DataFormatVersionInfo dataFormatVersionInfo, DataReader dr)
        {
        }

        /// <summary>
        /// Walks the stimulus levels from lowest to highest and returns the first test at freq that
        /// has at least one curve point, or null if none does.
        /// </summary>
        public ReflexTest FindFirstGraph(short freq, ReflexType type)
        {
            foreach (short StimDB in ReflexLevelsUsed(type))
            {
                ReflexTest reflexTest = GetReflexTest(freq, StimDB, type);
                if (reflexTest != null)
                    if (reflexTest.ReflexCrv.ReflexPoints.Length > 0)
                        return reflexTest;
            }
            return null;
        }

        /// <summary>
        /// Uses the same level walk as FindFirstGraph, but stops at the first test whose result is
        /// anything other than NotFound.
        /// </summary>
        public ReflexTest FindFirstReflex(short freq, ReflexType type)
        {
            foreach (short StimDB in ReflexLevelsUsed(type))
            {
                ReflexTest reflexTest = GetReflexTest(freq, StimDB, type);
                if (reflexTest != null)
                    if (reflexTest.Result != ReflexTestResult.NotFound)
                        return reflexTest;
            }
            return null;
        }

        /// <summary>
        /// Takes the highest level used for the type. With no reflexes of that type the list is
        /// empty and index -1 throws, so callers need at least one such reflex.
        /// </summary>
        public ReflexTest GetLastReflexTest(short freq, ReflexType type)
        {
            ArrayList b = ReflexLevelsUsed(type);
            short level = (short) b[(b.Count - 1)];
            return GetReflexTest(freq, level, type);
        }


        /// <summary>
        /// Returns the first exact match on frequency, level and type, so when duplicates exist the
        /// earlier list entry wins.
        /// </summary>
        public ReflexTest GetReflexTest(short freq, short level, ReflexType type)
        {
            foreach (ReflexTest m_ReflexTest in reflexes)
            {
                // note - ALL probetones are actually fairly close to the integer value.       
                if ((m_ReflexTest.ImpMeasCond.Frequency == freq) && (m_ReflexTest.ImpMeasCond.SignalLevel == level) &&
                    (m_ReflexTest.Type == type))
                    return m_ReflexTest;
            }
            return null;
        }


        /// <summary>
        /// Collects distinct, nonzero frequencies across all reflex types, sorted ascending; for
        /// frequencies 1000, 500, 1000 and 0 the result is 500, 1000.
        /// </summary>
        public ArrayList ReflexFrequenciesUsed()
        {
            var ret = new ArrayList();
            foreach (var r in reflexes)
            {
                var freq = r.ImpMeasCond.Frequency;
                if (!ret.Contains(freq) && freq != 0)
                    ret.Add(freq);
            }

            ret.Sort();

            return ret;
        }

        /// <summary>
        /// Sorting ascending gives FindFirstGraph and FindFirstReflex their lowest-first order and
        /// gives GetLastReflexTest its highest level.
        /// </summary>
        public ArrayList ReflexLevelsUsed(ReflexType type)
        {
            var ret = new ArrayList();
            foreach (ReflexTest reflex in GetReflexesForType(type))
            {
                var level = reflex.ImpMeasCond.SignalLevel;
                if (!ret.Contains(level))
                    ret.Add(level);
            }

            ret.Sort();
            return ret;
        }


        public ArrayList GetReflexesForType(ReflexType type)
        {
            ArrayList ret = new ArrayList();

            foreach (ReflexTest m_ReflexTest in reflexes)
            {
                if (m_ReflexTest.Type == type)
                    ret.Add(m_ReflexTest);
            }

            return ret;
        }


        IComplCrv ITympTest.ComplCrv => complCrv;

        ICompliance ITympTest.MaxCompl => maxCompl;

        ICompliance ITympTest.CanalVolume => canalVolume;

        IGradient ITympTest.Gradient => gradient;

        short ITympTest.Pressure => pressure;

        short ITympTest.ResFreq => resFreq;

        /// <summary>
        /// Assigning the value already held is ignored, so an unchanged result never marks the test
        /// as changed.
        /// </summary>
        TympTestResult? ITympTest.Result
        {
            get { return result; }
            set
            {
                if (result == value)
                    return;

                result = value;
                _hasChanged = true;
            }
        }

        ITyMeasCond ITympTest.MeasCond => measCond;

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Writes only the content that the XmlReader constructor reads back: the result name, the
        /// middle-ear pressure and resonance frequency, and the peak compliance. The caller opens
        /// and closes the enclosing element. The multi-mode tests write their full record.
        /// </summary>
        public virtual void WriteXml(XmlWriter xtw)
        {
            // Records the runtime type name, for example TympTest11, under the version attribute.
            xtw.WriteAttributeString("version", this.GetType().Name);
            // A null result writes an empty string here, which ResultValue reads back as Invalid.
            xtw.WriteAttributeString("result", result.ToString());
            xtw.WriteAttributeString("midEarPressure", pressure.ToString());
            xtw.WriteAttributeString("midEarResonanceFrequency", resFreq.ToString());

            if (maxCompl != null)
            {
                xtw.WriteStartElement("MaxCompl");
                maxCompl.WriteXml(xtw);
                xtw.WriteEndElement();
            }
        }

        /// <summary>
        /// Compares every field except VersionInfo and _hasChanged. Reflexes must match in count
        /// and order, so the same tests in a different order are unequal.
        /// </summary>
        protected bool Equals(TympTest other)
        {
            if (!Equals(maxCompl, other.maxCompl)) return false;
            if (!Equals(canalVolume, other.canalVolume)) return false;
            if (!Equals(gradient, other.gradient)) return false;
            if (pressure != other.pressure) return false;
            if (resFreq != other.resFreq) return false;
            if (result != other.result) return false;
            if (!Equals(measCond, other.measCond)) return false;
            if (!Equals(complCrv, other.complCrv)) return false;
            if (reflexes.Count != other.reflexes.Count) return false;

            for (var i = 0; i < reflexes.Count; i++)
                if (!Equals(reflexes[i], other.reflexes[i])) return false;

            return true;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The runtime types must match exactly, so a TympTest never equals a TympTest11 with
            // the same base fields.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((TympTest) obj);
        }

        /// <summary>
        /// Combines fields by multiplying by 397 and XOR-ing, with unchecked letting the product
        /// wrap. Reflexes add only their count, which keeps equal objects hashing alike because
        /// Equals requires equal counts.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = (maxCompl != null ? maxCompl.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (canalVolume != null ? canalVolume.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (gradient != null ? gradient.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ pressure.GetHashCode();
                hashCode = (hashCode*397) ^ resFreq.GetHashCode();
                hashCode = (hashCode*397) ^ result.GetHashCode();
                hashCode = (hashCode*397) ^ (measCond != null ? measCond.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (complCrv != null ? complCrv.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (reflexes != null ? reflexes.Count.GetHashCode() : 0);
                return hashCode;
            }
        }

        public override string ToString()
        {
            return
                $"MaxCompl: {maxCompl}, CanalVolume: {canalVolume}, Gradient: {gradient}, Pressure: {pressure}, ResFreq: {resFreq}, Result: {result}, MeasCond: {measCond}, ComplCrv: {complCrv}, Reflexes: {reflexes}";
        }
    }
}
