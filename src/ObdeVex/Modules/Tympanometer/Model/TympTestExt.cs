/*
 * Reads a multi-mode tympanometry test from a binary record and round-trips it through a custom
 * XML layout, keeping results for every baseline mode instead of just one. Load consumes fields
 * from a DataReader in a fixed order: 100 immittance vectors, counters, one summary per baseline
 * mode, a 100-entry pressure array, then per-probe reflex results. For each baseline mode,
 * CreateComplCrv subtracts that mode's baseline from the stored samples to build three curves. The
 * mode named in the record picks which summary and curve fill the inherited single-mode fields.
 * WriteXml and ReadXml share element names and order, and ReadXml only recognises each optional
 * element at the position WriteXml puts it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using ObdeVex.I18nResources;

namespace ObdeVex.Modules.Tympanometer.Model
{
    
    /// <summary>
    /// KnownType lets the data contract serializer handle the ComplCrv objects held in the jagged
    /// allCurves array.
    /// </summary>
    [DataContract(Namespace = "https://www.vendor.example/", Name = "TympTestExt")]
    [KnownType(typeof(ComplCrv))]
    [Serializable]
    public class TympTestExt : TympTest, IMultiModeTympTest
    {
        /// <summary>
        /// One summary per baseline mode, indexed by the mode's integer value; Load sizes it to
        /// NUM_BASELINE_MODES.
        /// </summary>
        [DataMember]
        public TympSummary[] tympSummaries;

        /// <summary>
        /// Outer index is the baseline mode; when built by Load each inner array holds three curves
        /// in the order magnitude, Y, X. It stays null when the record has no reflexes or no
        /// samples.
        /// </summary>
        [DataMember]
        public ComplCrv[][] allCurves;

        /// <summary>
        /// Set only when the format flag DISPLAY_REFLEX_THRESHOLD is on; otherwise it stays null.
        /// </summary>
        [DataMember]
        public int? ReflexThresholdUsed;

        /// <summary>
        /// Chooses which entry of tympSummaries and allCurves fills the inherited maxCompl,
        /// gradient, pressure, canalVolume and complCrv fields.
        /// </summary>
        [DataMember]
        public BaselineMode BaselineModeUsed { get; set; }

        public TympTestExt(XmlReader xtr) : base(xtr)
        {
        }

        public TympTestExt()
        {
        }

        public TympSummary[] TympSummaries { get { return tympSummaries; } }

        /// <summary>
        /// Every read advances the stream, so the calls must stay in this exact order and count. A
        /// value that is read but never stored still has to be consumed so the fields after it line
        /// up.
        /// </summary>
        internal override void Load(DataFormatVersionInfo dataFormatVersionInfo, DataReader reader)
        {
            VersionInfo = dataFormatVersionInfo;
            // The new conditions object is assigned to the inherited field and also kept in a
            // local, which the summaries are loaded against.
            var measCond = this.measCond = new TyMeasCond();
            measCond.recordMode = 1;

            int i;
            // The record always holds 100 immittance vectors. TympStartOffset and
            // TympNumberOfSamplesStored later select a window inside them.
            var ickArrayTemp = new ImmittanceVector[100];
            for (i = 0; i < 100; i++)
            {
                ickArrayTemp[i] = new ImmittanceVector();
                ickArrayTemp[i].Load(reader);
            }

            ushort NumImpedAverages = reader.ReadUInt16();  // Actual number of averaged Impedance results
            ushort ToneCountPerNoiseCalidation = reader.ReadUInt16();
            ushort NumImpedancesRejected = reader.ReadUInt16();
            ushort PressureLevelsChecked = reader.ReadUInt16();
            // This field exists only in formats with the flag set; reading it unconditionally
            // would shift every later field by two bytes.
            if (dataFormatVersionInfo.DISPLAY_REFLEX_THRESHOLD)
                ReflexThresholdUsed = reader.ReadUInt16();
            ushort NumReflexesStored = reader.ReadUInt16();
            // One entry per reflex mode; an entry equal to 1 means that mode's reflex tests are
            // added to reflexes further down.
            var ReflexesPerMode = reader.ReadUInt16Array(dataFormatVersionInfo.NUM_REFLEX_MODES);
            reader.NextInt16();
            var BaselineMode = reader.NextInt16();
            // The raw value is used as an array index a few lines down, so it must lie in
            // 0..NUM_BASELINE_MODES-1 or the lookup throws.
            BaselineModeUsed = (Model.BaselineMode)BaselineMode;

            reader.ReadUInt16();          // Actual number of  Tymps

            ushort TympType = reader.ReadUInt16();
            measCond.probeFreq = (short)TympType;

            ushort ReflexMode = reader.ReadUInt16();
            measCond.sweepSpeed = (short)ReflexMode;

            ushort TympStartOffset = (ushort)reader.ReadUInt16();
            ushort TympNumberOfSamplesStored = reader.ReadUInt16();
            short NominalSweepStartPressure = reader.NextInt16();
            short NominalSweepEndPressure = reader.NextInt16();

            // Each summary reads its own block from the stream and is given measCond as context.
            tympSummaries = new TympSummary[dataFormatVersionInfo.NUM_BASELINE_MODES];
            for (i = 0; i < dataFormatVersionInfo.NUM_BASELINE_MODES; i++)
            {
                tympSummaries[i] = new TympSummary();
                tympSummaries[i].Load(reader,  measCond);
            }

            // The summary for the recorded baseline mode supplies the inherited single-mode result
            // fields.
            var thisSummary = tympSummaries[(int) BaselineModeUsed];
            maxCompl = thisSummary.MaximumCompliance;
            gradient = thisSummary.Gradient;
            pressure = thisSummary.peakPressure;
            canalVolume = thisSummary.EarCanalVolume;
            // These 100 values are read to advance the stream, but CreateComplCrv overwrites the
            // array with a linear sweep before any of it is used.
            var PressureArrayTemp = reader.ReadInt16Array(100);

            // Curves are built only when reflexes and samples are stored; otherwise allCurves and
            // complCrv stay unset, and WriteXml leaves out the CurveSet element.
            if (NumReflexesStored > 0 && TympNumberOfSamplesStored > 0)
            {
                allCurves = new ComplCrv[dataFormatVersionInfo.NUM_BASELINE_MODES][];
                for (i = 0; i < dataFormatVersionInfo.NUM_BASELINE_MODES; i++)
                {
                    var thisCurveSet = CreateComplCrv(NominalSweepStartPressure, NominalSweepEndPressure,
                        TympNumberOfSamplesStored, PressureArrayTemp, ickArrayTemp, TympStartOffset,
                        tympSummaries[i].BaselineMmhos, (Model.BaselineMode) i);
                    allCurves[i] = thisCurveSet;
                }
                // complCrv gets the magnitude curve (index 0) of the recorded baseline mode.
                complCrv = allCurves[(int)BaselineModeUsed][0];
            }

            // Sized by NUM_REFLEX_MODES. The first entry is always read and the second only when
            // there are at least two modes, so any entries past index 1 stay null.
            var pressureSpecificResultsByProbeType = new ProbeSpecificResults[dataFormatVersionInfo.NUM_REFLEX_MODES];
            
            pressureSpecificResultsByProbeType[0] = ProbeSpecificResults.Read(dataFormatVersionInfo, reader);

            if (pressureSpecificResultsByProbeType.Length > 1)
            {
                var secondProbeSpecificResults = ProbeSpecificResults.Read(dataFormatVersionInfo, reader);
                pressureSpecificResultsByProbeType[1] = secondProbeSpecificResults;
                // Results read second are tagged as contralateral.
                pressureSpecificResultsByProbeType[1].reflexType = ReflexType.Contralateral;
            }

            // Same guard as the curve block; matching tests are appended to the inherited reflexes
            // list, not put in place of it.
            if (NumReflexesStored > 0 && TympNumberOfSamplesStored > 0)
            {
                if (ReflexesPerMode[0] == 1)
                {
                    foreach (var reflexTest in pressureSpecificResultsByProbeType[0].ReflexTests)
                    {
                        reflexes.Add(reflexTest);
                    }
                }
                // The length check covers formats with a single reflex mode, where index 1 does
                // not exist.
                if (ReflexesPerMode.Length > 1 && ReflexesPerMode[1] == 1)
                {
                    foreach (var reflexTest in pressureSpecificResultsByProbeType[1].ReflexTests)
                    {
                        reflexes.Add(reflexTest);
                    }
                }
            }
        }

        /// <summary>
        /// allCurves stays null when Load built no curves, so this lookup and TympCurveCount need
        /// curves to exist.
        /// </summary>
        public ComplCrv[] GetTympCurves(BaselineMode mode)
        {
            return allCurves[(int)mode];
        }

        /// <summary>
        /// Counts baseline modes that have curve sets, not the curves inside each set.
        /// </summary>
        public int TympCurveCount { get { return allCurves.Length; } }


        /// <summary>
        /// Builds magnitude, Y and X curves for one baseline mode by subtracting the reference
        /// vector from each stored sample. PressureArrayTemp is overwritten in place with an evenly
        /// spaced sweep.
        /// </summary>
        private ComplCrv[] CreateComplCrv(short NominalSweepStartPressure, short NominalSweepEndPressure,
            ushort TympNumberOfSamplesStored, short[] PressureArrayTemp, ImmittanceVector[] TympArrayTemp,
            ushort TympStartOffset, ImmittanceVector reference, BaselineMode BaselineModeUsed)
        {
            // Example: start -400, end 200 gives a difference of 600 and a step of 6.0. The
            // entries become -400, -394, … up to 194, so the end pressure itself is never reached.
            float step = ((short)(NominalSweepEndPressure - NominalSweepStartPressure)) / 100f;
            var startPress = (float) NominalSweepStartPressure;
            for (var ii = 0; ii < 100; ii++)
            {
                // The cast truncates toward zero, so fractional steps drop their fraction per
                // entry while the running float keeps its precision.
                PressureArrayTemp[ii] = (short)startPress;
                startPress += step;
            }

            var impedArrayTemp = new short[TympNumberOfSamplesStored];
            var pressureArrayTemp = new short[TympNumberOfSamplesStored];
            var x = new short[TympNumberOfSamplesStored];
            var y = new short[TympNumberOfSamplesStored];
            if (TympNumberOfSamplesStored > 0)
            {
                // Example: offset 60 with 50 samples gives 110, beyond the 100 vectors, so reading
                // starts from index 0.
                if (TympStartOffset + TympNumberOfSamplesStored > TympArrayTemp.Length)
                {
                    // not sure why this should happen, but it does occasionally :-/
                    TympStartOffset = 0;
                }
                for (var ii = 0; ii < TympNumberOfSamplesStored; ii++)
                {
                    // Adding 0.5 and casting rounds positive values half up, e.g. 12.6 gives 13,
                    // but truncation toward zero makes -2.7 give -2.
                    Vector subtractVectors = TympArrayTemp[ii + TympStartOffset].SubtractVectors(reference, BaselineModeUsed);
                    impedArrayTemp[ii] = (short) (subtractVectors.V + 0.5);
                    x[ii] = (short) (subtractVectors.X + 0.5);
                    y[ii] = (short) (subtractVectors.Y + 0.5);
                }
                // The pressure window uses the same offset as the samples, so each pressure lines
                // up with its sample.
                Array.Copy(PressureArrayTemp, TympStartOffset, pressureArrayTemp, 0, TympNumberOfSamplesStored);
                // Index 0, the magnitude curve, is the one Load copies into complCrv.
                return new[]
                {
                    new ComplCrv(impedArrayTemp, pressureArrayTemp, TympNumberOfSamplesStored),
                    new ComplCrv(y, pressureArrayTemp, TympNumberOfSamplesStored), 
                    new ComplCrv(x, pressureArrayTemp, TympNumberOfSamplesStored)
                };
            }
            // Load only calls this with a nonzero sample count, so it never gets null back there.
            return null;
        }

        /// <summary>
        /// IXmlSerializable contract; null means no schema is supplied.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return (null);
        }

        /// <summary>
        /// Hides the base ReadXml. short.Parse throws if midEarPressure or midEarResonanceFrequency
        /// is missing. Each child element is matched only when the reader is already positioned on
        /// it, so elements must arrive in the order WriteXml writes them.
        /// </summary>
        public new void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();
            result = (TympTestResult?) ResultValue(reader.GetAttribute("result"));
            pressure = short.Parse(reader.GetAttribute("midEarPressure"));
            resFreq = short.Parse(reader.GetAttribute("midEarResonanceFrequency"));
            var mecUsedPressure = reader.GetAttribute("midEarPressure");         
            // For an empty element only the attributes are taken and the reader is left on that
            // element.
            if (reader.IsEmptyElement) return;
            reader.ReadStartElement();
            if (reader.Name == "MaxCompl")
            {
                // Each child ReadXml is expected to consume its own element so that the next
                // reader.Name check sees the following sibling.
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
                // The count attribute decides how many ReflexTest elements are read; the elements
                // themselves are read in sequence and not checked by name.
                var numRefl = int.Parse(reader.GetAttribute("count"));
                reader.ReadStartElement();
                reflexes = new List<ReflexTest>();
                for (var i = 0; i < numRefl; i++)
                {
                    var reflTest = new ReflexTest();
                    reflTest.ReadXml(reader);
                    reflexes.Add(reflTest);
                }
                reader.ReadEndElement();
            }
            if (reader.Name == "TympSummaries")
            {
                var numSummaries = int.Parse(reader.GetAttribute("count"));
                reader.ReadStartElement();
                tympSummaries = new TympSummary[numSummaries];
                for (var i = 0; i < numSummaries; i++)
                {
                    var summary = new TympSummary();
                    summary.ReadXml(reader);
                    tympSummaries[i] = summary;
                }
                reader.ReadEndElement();
            }
            if (reader.Name == "BaselineMode")
            {
                string content = reader.ReadString();
                reader.ReadEndElement();
                // If parsing fails, baselineMode keeps its default value, which is then stored.
                Enum.TryParse(content, out BaselineMode baselineMode);
                BaselineModeUsed = baselineMode;
            }
            if (reader.Name == "CurveSet")
            {
                // Two levels of counts: the outer attribute gives the number of Curves elements,
                // and each Curves element carries its own count of Curve children.
                var numCurveSets = int.Parse(reader.GetAttribute("count"));
                reader.ReadStartElement();

                allCurves = new ComplCrv[numCurveSets][];
                for (int i = 0; i < numCurveSets; i++)
                {
                    var numCurves = int.Parse(reader.GetAttribute("count"));
                    reader.ReadStartElement();
                    allCurves[i] = new ComplCrv[numCurves];
                    for (int j = 0; j < numCurves; j++)
                    {
                        var crv = new ComplCrv();
                        crv.ReadXml(reader);
                        allCurves[i][j] = crv;
                    }
                    reader.ReadEndElement();
                }
                reader.ReadEndElement();
            }

            // Consumes the end tag of the enclosing element.
            reader.ReadEndElement();
        }

        /// <summary>
        /// The caller writes the enclosing start and end tags. Attributes come first because
        /// XmlWriter does not accept attributes after child content. The "version" attribute is
        /// written here but ReadXml does not read it.
        /// </summary>
        public override void WriteXml(XmlWriter xtw)
        {
            xtw.WriteAttributeString("version", GetType().Name);
            xtw.WriteAttributeString("result", result.ToString());
            xtw.WriteAttributeString("midEarPressure", pressure.ToString());
            xtw.WriteAttributeString("midEarResonanceFrequency", resFreq.ToString());
            if (maxCompl != null)
            {
                xtw.WriteStartElement("MaxCompl");
                maxCompl.WriteXml(xtw);
                xtw.WriteEndElement(); // "MaxCompl"
            }
            if (canalVolume != null)
            {
                xtw.WriteStartElement("CanalVolume");
                canalVolume.WriteXml(xtw);
                xtw.WriteEndElement(); // "CanalVolume"
            }
            if (gradient != null)
            {
                xtw.WriteStartElement("Gradient");
                gradient.WriteXml(xtw);
                xtw.WriteEndElement(); // "Gradient"
            }
            if (measCond != null)
            {
                xtw.WriteStartElement("MeasCond");
                measCond.WriteXml(xtw);
                xtw.WriteEndElement(); // "MeasCond"
            }
            if (complCrv != null)
            {
                xtw.WriteStartElement("ComplCrv");
                complCrv.WriteXml(xtw);
                xtw.WriteEndElement(); // "ComplCrv"
            }
            // An empty reflexes list is left out entirely, so reading the XML back does not reset
            // reflexes to a new list.
            if (reflexes != null && reflexes.Count > 0)
            {
                xtw.WriteStartElement("Reflexes");
                xtw.WriteAttributeString("count", reflexes.Count.ToString());
                foreach (ReflexTest reflexTest in reflexes)
                {
                    xtw.WriteStartElement("ReflexTest");
                    reflexTest.WriteXml(xtw);
                    xtw.WriteEndElement();
                }
                xtw.WriteEndElement(); // "Reflexes"
            }
            // Written with no null check, so tympSummaries must be set before writing.
            xtw.WriteStartElement("TympSummaries");
            xtw.WriteAttributeString("count", tympSummaries.Length.ToString());
            foreach (TympSummary summary in tympSummaries)
            {
                xtw.WriteStartElement("Summary");
                summary.WriteXml(xtw);
                xtw.WriteEndElement();
            }
            xtw.WriteEndElement();


            // The enum name is written as text and parsed back by Enum.TryParse in ReadXml.
            xtw.WriteStartElement("BaselineMode");
            xtw.WriteString(BaselineModeUsed.ToString());
            xtw.WriteEndElement();

            if (allCurves != null)
            {
                xtw.WriteStartElement("CurveSet");
                xtw.WriteAttributeString("count", allCurves.Length.ToString());
                foreach (ComplCrv[] curveSet in allCurves)
                {
                    xtw.WriteStartElement("Curves");
                    xtw.WriteAttributeString("count", curveSet.Length.ToString());
                    foreach (ComplCrv crv in curveSet)
                    {
                        xtw.WriteStartElement("Curve");
                        crv.WriteXml(xtw);
                        xtw.WriteEndElement();
                    }
                    xtw.WriteEndElement();
                }
                xtw.WriteEndElement();
            }
        }

        protected bool Equals(TympTestExt other)
        {
            // Both sides need tympSummaries set; allCurves may be null on both. The inner curve
            // loop below runs over this object's lengths.
            if (!base.Equals(other) ||  BaselineModeUsed != other.BaselineModeUsed || allCurves?.Length != other.allCurves?.Length || tympSummaries.Length != other.tympSummaries.Length)
            {
                return false;
            }
            for (var i = 0; i < allCurves?.Length; i++)
            {
                for (var j = 0; j < allCurves[i].Length; j++)
                {
                    // The static object.Equals handles null entries and otherwise calls the
                    // curve's own Equals.
                    if (!Equals(allCurves[i][j], other.allCurves[i][j])) return false;
                }
            }

            for (var i = 0; i < tympSummaries.Length; i++)
            {
                // Each summary is compared in turn with the static object.Equals.
                if (!Equals(tympSummaries[i], other.tympSummaries[i])) return false;
            }
            return true;
        }

        public override bool Equals(object obj)
        {
            // The exact-type check keeps a derived instance from comparing equal to a TympTestExt.
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((TympTestExt) obj);
        }

        public override int GetHashCode()
        {
            // Only array lengths, not contents, feed the hash. Objects equal under Equals have
            // equal lengths, so they still hash the same.
            return ((base.GetHashCode() *397 ^ (tympSummaries != null? tympSummaries.Length.GetHashCode() : 0)) *397 ^ (int) BaselineModeUsed) * 397 ^ (allCurves != null ? allCurves.Length.GetHashCode() : 0);
        }

        public override string ToString()
        {
            // The arrays are interpolated directly, so their type names appear rather than their
            // contents.
            return $"{base.ToString()}, AllCurves: {allCurves}, TympSummaries: {tympSummaries}, BaselineModeUsed: {BaselineModeUsed}";
        }
    }
}
