/*
 * Reads a version-11 binary record through Load and keeps one TympSummary and one set of three
 * derived compliance curves for each baseline mode. It copies the summary of the baseline mode in
 * use into the inherited peak, gradient, pressure and canal-volume fields. Load reads every field
 * in stream order, including values it discards, so later fields and the reflex results stay
 * aligned. ReadXml and WriteXml round-trip the full record, with optional children in one fixed
 * order and count attributes that size arrays before their children are read. Equality extends the
 * base comparison with the baseline mode, the curves and the summaries.
 */
using System;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ObdeVex.Modules.Tympanometer.Model
{
    [DataContract(Name = "TympTest11", Namespace = "https://www.bralera.com/")]
    [KnownType(typeof (ComplCrv))]
    public class TympTest11 : TympTest, IMultiModeTympTest
    {
        /// <summary>
        /// Holds one entry per baseline mode, indexed by the mode's integer value.
        /// </summary>
        [DataMember] public TympSummary[] tympSummaries;
        /// <summary>
        /// The outer index is the baseline mode, and Load fills each inner array with the mhos,
        /// conductance and susceptance curves in that order. This stays null when Load builds no
        /// curves and no CurveSet is read.
        /// </summary>
        [DataMember] private ComplCrv[][] allCurves;

        [DataMember]
        public BaselineMode BaselineModeUsed { get; set; }

        /// <summary>
        /// Fills in only what the base XmlReader constructor reads; every other field stays at its
        /// default.
        /// </summary>
        public TympTest11(XmlReader xtr) : base(xtr)
        {
        }

        public TympTest11()
        {
        }

        public TympSummary[] TympSummaries => tympSummaries;


        /// <summary>
        /// Every read below must keep the file's order and width, because dropping a discarded read
        /// would shift every later field.
        /// </summary>
        internal override void Load(DataFormatVersionInfo dataFormatVersionInfo, DataReader reader)
        {
            // setting/assigning file version
            this.VersionInfo = dataFormatVersionInfo;

            // The probe frequency and sweep speed are set on this object before it is passed to
            // each TympSummary.Load.
            TyMeasCond measCondMain = new TyMeasCond();
            measCondMain.recordMode = 1; //always 1 here
            measCond = measCondMain;

            //unused
            reader.ReadUInt16(); //probeEarSelection
            reader.ReadUInt16(); //toneAttenuation
            reader.ReadUInt16(); //tone pulse duration
            reader.ReadUInt16(); // response window, tone after adaptation
            // A nonzero value here gates both curve building and the adding of reflex tests.
            ushort doReflexes = reader.ReadUInt16(); ////reflex enable a1: 0 - disable, 1 - enable

            // Holds one flag per reflex side, and only the value 1 adds that side's tests below.
            ushort[] toneFreq = reader.ReadUInt16Array(2); //toneFreq
            reader.NextInt16(); //book keeping teller
            // This value indexes tympSummaries and allCurves, so it must be below
            // NUM_BASELINE_MODES.
            short baseLineModeUsedRaw = reader.NextInt16(); //stack
            BaselineModeUsed = (BaselineMode) baseLineModeUsedRaw;

            reader.ReadUInt16(); // stack - also stimreps
            ushort probeFrequency = reader.ReadUInt16();
            measCondMain.probeFreq = (short) probeFrequency;
            ushort sweepSpeed = reader.ReadUInt16();
            measCondMain.sweepSpeed = (short) sweepSpeed;
            // sampleCnt serves as the start offset into the 100 stored vectors and pressures, and
            // numSamplesStored as the curve length, so together they must not exceed 100.
            ushort sampleCnt = reader.ReadUInt16(); 
            ushort numSamplesStored = reader.ReadUInt16(); 
            // raw1 and raw2 become the nominal sweep start and end pressures in CreateComplCrv.
            short raw1 = reader.NextInt16(); //bookkeeping teller
            short raw2 = reader.NextInt16(); 

            tympSummaries = new TympSummary[dataFormatVersionInfo.NUM_BASELINE_MODES];
           

            for (int i = 0; i < dataFormatVersionInfo.NUM_BASELINE_MODES; i++)
            {
                tympSummaries[i] = new TympSummary();
                tympSummaries[i].Load(reader, measCondMain);
            }

            // Always reads 100 vectors, matching the fixed sample count that CreateComplCrv ramps
            // over.
            ImmittanceVector[] TympArrayTemp = new ImmittanceVector[100];

            for (int i = 0; i < 100; i++)
            {
                TympArrayTemp[i] = new ImmittanceVector();
                TympArrayTemp[i].Load(reader);
            }

            TympSummary tympSummary = tympSummaries[(int) BaselineModeUsed];


            maxCompl = tympSummary.MaximumCompliance;
            gradient = tympSummary.Gradient;
            pressure = tympSummary.peakPressure;
            canalVolume = tympSummary.EarCanalVolume;

            // When curves are built, CreateComplCrv overwrites this whole array with a linear
            // ramp, so the stored values only advance the stream.
            short[] PressureArrayTemp = reader.ReadInt16Array(100);


            // allCurves and complCrv are built only when reflexes are enabled and samples are
            // stored; otherwise both stay null.
            if (doReflexes != 0 && numSamplesStored > 0)
            {
                allCurves = new ComplCrv[dataFormatVersionInfo.NUM_BASELINE_MODES][];
                for (int i = 0; i < dataFormatVersionInfo.NUM_BASELINE_MODES; i++)
                {
                    ComplCrv[] complCrvs = CreateComplCrv(raw1, raw2, numSamplesStored, PressureArrayTemp, TympArrayTemp,
                        sampleCnt, tympSummaries[i].BaselineMmhos, (BaselineMode) i);

                    allCurves[i] = complCrvs;
                }


                // The inherited curve is the first (mhos) curve of the baseline mode in use.
                complCrv = allCurves[(int) BaselineModeUsed][0];
            }

            // Both sides are always read, so the stream is consumed the same way whether or not
            // reflexes are enabled; only the second side is marked contralateral here.
            ProbeSpecificResults[] reflexTests = new ProbeSpecificResults[2];
            reflexTests[0] = ProbeSpecificResults.Read(dataFormatVersionInfo, reader);
            reflexTests[1] = ProbeSpecificResults.Read(dataFormatVersionInfo, reader);
            reflexTests[1].reflexType = ReflexType.Contralateral;

            if (doReflexes != 0)
            {
                if (toneFreq[0] == 1)
                {
                    foreach (ReflexTest reflexTest in reflexTests[0].ReflexTests)
                        reflexes.Add(reflexTest);
                }

                if (toneFreq[1] == 1)
                {
                    foreach (ReflexTest reflexTest in reflexTests[1].ReflexTests)
                        reflexes.Add(reflexTest);
                }
            }
        }

        /// <summary>
        /// Needs curves: allCurves is null when Load built none and no CurveSet was read, and
        /// indexing it then throws.
        /// </summary>
        public ComplCrv[] GetTympCurves(BaselineMode mode)
        {
            return allCurves[(int) mode];
        }

        public int TympCurveCount => allCurves.Length;

        /// <summary>
        /// Builds mhos, conductance and susceptance curves for one baseline mode by subtracting the
        /// mode's baseline vector from each stored sample, and returns null when no samples are
        /// stored.
        /// </summary>
        private ComplCrv[] CreateComplCrv(short NominalSweepStartPressure, short NominalSweepEndPressure,
            ushort TympNumberOfSamplesStored, short[] PressureArrayTemp, ImmittanceVector[] TympArrayTemp, ushort TympStartOffset, ImmittanceVector reference, BaselineMode BaselineModeUsed)
        {

            const int TYMP_INCR_PER_SAMPLE = 100;

            // For example, a start of -400 and an end of 200 give a range of 600 and a step of 6,
            // so the entries run -400, -394, -388 and so on up to 194.
            var sweepRange = (short) (NominalSweepEndPressure - NominalSweepStartPressure);
            var incrementalAmt = sweepRange/ (float) TYMP_INCR_PER_SAMPLE;

            float tempPressure = NominalSweepStartPressure;

            for(int i = 0; i < TYMP_INCR_PER_SAMPLE; i++)
            {
                // The cast truncates toward zero, so a step of 2.5 from -3 gives -3, 0 (from
                // -0.5), 2 and 4.
                PressureArrayTemp[i] = (short)tempPressure;
                tempPressure += incrementalAmt;
            }
            
            short[] SusceptanceArrayShort = new short[TympNumberOfSamplesStored];
            short[] ConductanceArrayShort = new short[TympNumberOfSamplesStored];
            short[] MhosArrayShort = new short[TympNumberOfSamplesStored];
            short[] PressureArrayShort = new short[TympNumberOfSamplesStored];

            if (TympNumberOfSamplesStored > 0)
            {
                for (int i = 0; i < TympNumberOfSamplesStored; i++)
                {
                    // Curve sample i comes from stored index TympStartOffset + i; for example, an
                    // offset of 10 with 80 samples uses indices 10 through 89.
                    Vector delta = TympArrayTemp[i + TympStartOffset].SubtractVectors(reference, BaselineModeUsed);

                    // Adding .5 and truncating rounds positive values to the nearest integer, so
                    // 2.6 becomes 3, while -1.3 becomes 0 because the cast truncates toward zero.
                    MhosArrayShort[i] = (short) (delta.V + .5);
                    // Susceptance comes from X and conductance from Y of the difference vector.
                    SusceptanceArrayShort[i] = (short) (delta.X + .5);
                    ConductanceArrayShort[i] = (short) (delta.Y + .5);
                }

                // Pressures use the same offset, so each point's pressure lines up with its
                // immittance sample.
                Array.Copy(PressureArrayTemp, TympStartOffset, PressureArrayShort, 0, TympNumberOfSamplesStored);

                return new ComplCrv[3]
                {
                    new ComplCrv(MhosArrayShort, PressureArrayShort, TympNumberOfSamplesStored),
                    new ComplCrv(ConductanceArrayShort, PressureArrayShort, TympNumberOfSamplesStored),
                    new ComplCrv(SusceptanceArrayShort, PressureArrayShort, TympNumberOfSamplesStored)
                };

            }
            else
                return null;
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the enclosing element's attributes, then each optional child in the same order
        /// WriteXml writes them, and each check matches only the current node. Fields whose element
        /// is absent keep their current values, so on a new instance reflexes stays an empty list.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();

            result = (TympTestResult) ResultValue(reader.GetAttribute("result"));
            pressure = Int16.Parse(reader.GetAttribute("midEarPressure"));
            resFreq = Int16.Parse(reader.GetAttribute("midEarResonanceFrequency"));
            reader.GetAttribute("midEarPressure");
            // Returns before ReadStartElement, because an empty element has no end tag for the
            // final ReadEndElement to consume.
            if (reader.IsEmptyElement)
                return;

            reader.ReadStartElement();

            if (reader.Name == "MaxCompl")
            {
                maxCompl = new Compliance();
                maxCompl.ReadXml(reader);
            }

            if (reader.Name == "CanalVolume")
            {
                canalVolume = new Compliance();
                canalVolume.ReadXml(reader);
            }

            if (reader.Name == "Gradient")
            {
                gradient = new Gradient();
                gradient.ReadXml(reader);
            }

            if (reader.Name == "MeasCond")
            {
                measCond = new TyMeasCond();
                measCond.ReadXml(reader);
            }

            if (reader.Name == "ComplCrv")
            {
                complCrv = new ComplCrv();
                complCrv.ReadXml(reader);
            }

            if (reader.Name == "Reflexes")
            {
                // The count is read while still on the start tag, before ReadStartElement moves
                // into the children.
                int length = Int32.Parse(reader.GetAttribute("count"));
                reader.ReadStartElement();

                // This replaces any reflexes already present rather than appending to them.
                reflexes = new System.Collections.Generic.List<ReflexTest>();
                for (int i = 0; i < length; i++)
                {
                    ReflexTest test = new ReflexTest();
                    test.ReadXml(reader);
                    reflexes.Add(test);
                }
                reader.ReadEndElement();
            }

            if (reader.Name == "TympSummaries")
            {
                int length = Int32.Parse(reader.GetAttribute("count"));
                reader.ReadStartElement();

                tympSummaries = new TympSummary[length];
                for (int i = 0; i < length; i++)
                {
                    TympSummary testSummary = new TympSummary();
                    testSummary.ReadXml(reader);
                    tympSummaries[i] = testSummary;
                }
                reader.ReadEndElement();
            }

            if (reader.Name == "BaselineMode")
            {
                // The local named result shadows the field, so the test result is untouched, and a
                // name that fails to parse leaves the enum's zero value.
                string mode = reader.ReadString();
                reader.ReadEndElement();

                BaselineMode result;
                Enum.TryParse<BaselineMode>(mode, out result);
                BaselineModeUsed = result;
            }

            if (reader.Name == "CurveSet")
            {
                int length = Int32.Parse(reader.GetAttribute("count"));
                reader.ReadStartElement();

                allCurves = new ComplCrv[length][];

                for (int i = 0; i < length; i++)
                {
                    // Each Curves element carries its own count, so inner arrays may differ in
                    // length.
                    int curveLength = Int32.Parse(reader.GetAttribute("count"));
                    reader.ReadStartElement();

                    allCurves[i] = new ComplCrv[curveLength];

                    for (int j = 0; j < curveLength; j++)
                    {
                        ComplCrv curve = new ComplCrv();
                        curve.ReadXml(reader);
                        allCurves[i][j] = curve;
                    }

                    reader.ReadEndElement();
                }

                reader.ReadEndElement();
            }

            // Consumes the enclosing end tag, which WriteXml leaves for its caller to write.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes the base attributes and MaxCompl the same way the base method does, then the
        /// remaining children in the order ReadXml checks for them.
        /// </summary>
        public override void WriteXml(XmlWriter xtw)
        {
            // write basic attributes
            xtw.WriteAttributeString("version", this.GetType().Name);
            xtw.WriteAttributeString("result", result.ToString());
            xtw.WriteAttributeString("midEarPressure", pressure.ToString());
            xtw.WriteAttributeString("midEarResonanceFrequency", resFreq.ToString());

            if (maxCompl != null)
            {
                xtw.WriteStartElement("MaxCompl");
                maxCompl.WriteXml(xtw);
                xtw.WriteEndElement();
            }

            if (canalVolume != null)
            {
                xtw.WriteStartElement("CanalVolume");
                canalVolume.WriteXml(xtw);
                xtw.WriteEndElement();
            }

            if (gradient != null)
            {
                xtw.WriteStartElement("Gradient");
                gradient.WriteXml(xtw);
                xtw.WriteEndElement();
            }

            if (measCond != null)
            {
                xtw.WriteStartElement("MeasCond");
                measCond.WriteXml(xtw);
                xtw.WriteEndElement();
            }

            if (complCrv != null)
            {
                xtw.WriteStartElement("ComplCrv");
                complCrv.WriteXml(xtw);
                xtw.WriteEndElement();
            }

            // An empty reflex list is omitted, and ReadXml then leaves reflexes as it was.
            if (reflexes != null && reflexes.Count > 0)
            {
                xtw.WriteStartElement("Reflexes");
                xtw.WriteAttributeString("count", reflexes.Count.ToString());

                foreach (ReflexTest test in reflexes)
                {
                    xtw.WriteStartElement("ReflexTest");
                    test.WriteXml(xtw);
                    xtw.WriteEndElement();
                }

                xtw.WriteEndElement();
            }

            // TympSummaries and BaselineMode are always written, so tympSummaries must be non-null
            // here; CurveSet only when allCurves is set.
            xtw.WriteStartElement("TympSummaries");
            xtw.WriteAttributeString("count", tympSummaries.Length.ToString());

            foreach (TympSummary test in tympSummaries)
            {
                xtw.WriteStartElement("Summary");
                test.WriteXml(xtw);
                xtw.WriteEndElement();
            }

            xtw.WriteEndElement();

            xtw.WriteStartElement("BaselineMode");
            xtw.WriteString(BaselineModeUsed.ToString());
            xtw.WriteEndElement();

            if (allCurves == null) return;
            xtw.WriteStartElement("CurveSet");
            xtw.WriteAttributeString("count", allCurves.Length.ToString());

            foreach (ComplCrv[] crvs in allCurves)
            {
                xtw.WriteStartElement("Curves");
                xtw.WriteAttributeString("count", crvs.Length.ToString());

                foreach (ComplCrv test in crvs)
                {
                    xtw.WriteStartElement("Curve");
                    test.WriteXml(xtw);
                    xtw.WriteEndElement();
                }

                xtw.WriteEndElement();
            }

            xtw.WriteEndElement();
        }

        /// <summary>
        /// tympSummaries must be non-null on both sides. When allCurves is null on both sides the
        /// lengths compare equal and the loop condition is false, so no curves are compared.
        /// </summary>
        protected bool Equals(TympTest11 other)
        {
            if (!base.Equals(other)) return false;
            if (BaselineModeUsed != other.BaselineModeUsed) return false;
            if (allCurves?.Length != other.allCurves?.Length) return false;
            if (tympSummaries.Length != other.tympSummaries.Length) return false;

            for (var i = 0; i < allCurves?.Length; i++)
            for (int j = 0; j < allCurves[i].Length; j++)
                if (!Equals(allCurves[i][j], other.allCurves[i][j])) return false;

            for (var i = 0; i < tympSummaries.Length; i++)
                if (!Equals(tympSummaries[i], other.tympSummaries[i])) return false;

            return true;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((TympTest11) obj);
        }

        /// <summary>
        /// Uses only array lengths, not their contents, so instances that are equal under Equals
        /// still hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = base.GetHashCode();
                hashCode = (hashCode*397) ^ (tympSummaries != null ? tympSummaries.Length.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (int) BaselineModeUsed;
                hashCode = (hashCode*397) ^ (allCurves != null ? allCurves.Length.GetHashCode() : 0);

                return hashCode;
            }
        }

        /// <summary>
        /// The arrays print as their type names, not their contents.
        /// </summary>
        public override string ToString()
        {
            return
                $"{base.ToString()}, AllCurves: {allCurves}, TympSummaries: {tympSummaries}, BaselineModeUsed: {BaselineModeUsed}";
        }
    }
}
