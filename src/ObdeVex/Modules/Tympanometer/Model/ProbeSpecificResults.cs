/*
 * Parses the reflex part of a probe record from a DataReader and turns it into a flat list of
 * ReflexTest entries. Read consumes fields in a fixed order whose lengths come from
 * DataFormatVersionInfo, so the version passed must be the one the data was written with.
 * ReflexTests then chooses a single-tone or a multi-tone mapping from SingleReflexToneSelected.
 * Both mappings build one ReflexTest per tone and level, but they attach the stored reflex curves
 * in different ways. reflexType is not read from the stream; the caller sets it, and it affects
 * only signalOutput.
 */
using System.Collections;
using System.Collections.Generic;

namespace ObdeVex.Modules.Tympanometer.Model
{
    public class ProbeSpecificResults
    {
        /// <summary>
        /// The kind of measurement stored in ImpMeasCond.testType; a reflex test is stored as 3, as
        /// TympTest6 writes it.
        /// </summary>
        private enum TestType
        {
            REFLEX = 3
        }

        /// <summary>
        /// One row per stored trace, each holding NO_OF_STORED_REFLEX_SAMPLES_PER_TRACE (25)
        /// samples.
        /// </summary>
        private short[][] StapedialProcessedDataArray;

        private ReflexResultsPerTone[] reflexResultsPerTone;

        private ushort[] StapToneDbLevelsUsed;
        private ushort[] StapToneFrequenciesUsed;
        /// <summary>
        /// A nonzero value selects the single-tone mapping in ReflexTests. It is read only for
        /// version 12 and up; otherwise it stays 0 and the multi-tone mapping is used.
        /// </summary>
        private ushort SingleReflexToneSelected;
        /// <summary>
        /// Compared with a tone index, not a frequency, when the single-tone mapping attaches
        /// curves.
        /// </summary>
        private ushort SingleReflexToneFrequency;
        public ReflexType reflexType;
        /// <summary>
        /// The read order is fixed: tone frequencies, the two single-tone fields (version 12 and
        /// up), per-tone results, level dB values, three skipped words, and then the traces.
        /// Reading any field out of order shifts all later ones.
        /// </summary>
        public static ProbeSpecificResults Read(DataFormatVersionInfo versionInfo, DataReader reader)
        {
            ProbeSpecificResults probeSpecificResults = new ProbeSpecificResults();
            probeSpecificResults.StapToneFrequenciesUsed = reader.ReadUInt16Array(versionInfo.REFLEX_TONES);
            if (versionInfo.version >= 12)
            {
                probeSpecificResults.SingleReflexToneSelected = reader.ReadUInt16();
                probeSpecificResults.SingleReflexToneFrequency = reader.ReadUInt16();
            }
            probeSpecificResults.reflexResultsPerTone = new ReflexResultsPerTone[versionInfo.REFLEX_TONES];
            for (int i = 0; i < versionInfo.REFLEX_TONES; i++)
            {
                probeSpecificResults.reflexResultsPerTone[i] = ReflexResultsPerTone.Read(reader);
            }
            probeSpecificResults.StapToneDbLevelsUsed = reader.ReadUInt16Array(versionInfo.NO_OF_STAP_LEVELS);


            // These three values are consumed to keep the reader aligned and then discarded.
            reader.ReadUInt16();
            reader.ReadUInt16();
            reader.ReadUInt16();

            // Older versions store 5 traces (TOTAL_NO_OF_REFLEX_TONES) and newer ones 4
            // (AVAILABLE_REFLEX_TONES), matching REFLEX_TONES in both cases so that each tone
            // index has a trace.
            int NUM_TRACES = versionInfo.version < 12 ? versionInfo.TOTAL_NO_OF_REFLEX_TONES : versionInfo.AVAILABLE_REFLEX_TONES;
            probeSpecificResults.StapedialProcessedDataArray = new short[NUM_TRACES][];
            for (int traceIndex = 0; traceIndex < NUM_TRACES; traceIndex++)
            {
                probeSpecificResults.StapedialProcessedDataArray[traceIndex] = reader.ReadInt16Array(versionInfo.NO_OF_STORED_REFLEX_SAMPLES_PER_TRACE);

            }
            return probeSpecificResults;
        }

        /// <summary>
        /// Builds a fresh array of curves on every call, so replacing slots in the returned array
        /// does not affect later callers.
        /// </summary>
        public ReflexCrv[] ReflexCurves
        {
            get
            {
                ReflexCrv[] curves = new ReflexCrv[StapedialProcessedDataArray.Length];
                for (int i = 0; i < StapedialProcessedDataArray.Length; i++)
                {
                    curves[i] = new ReflexCrv(StapedialProcessedDataArray[i]);
                }
                return curves;
            }
        }

        public IList<ReflexTest> ReflexTests
        {
            get
            {
                return SingleReflexToneSelected != 0 ? GetReflexTestsSingleTone() : GetReflexTestsMultiTone();
            }
        } 

        /// <summary>
        /// Emits one test per tone and level, with tones in the outer loop and levels in the inner
        /// one. With 4 tones the list has 16 entries: tone 0 levels 0 to 3, then tone 1, and so on.
        /// </summary>
        private IList<ReflexTest> GetReflexTestsSingleTone() {
            IList<ReflexTest> ReflexTests = new List<ReflexTest>();
            var reflexCurves = ReflexCurves;
            for (int toneIndex = 0; toneIndex < reflexResultsPerTone.Length; toneIndex++)
            {
                ReflexResultsPerTone reflexResults = reflexResultsPerTone[toneIndex];
                List<ReflexTest> ReflexTestsForThis = new List<ReflexTest>();
                for (int levelIndex = 0; levelIndex < reflexResults.reflexResultsPerLevel.Length; levelIndex++)
                {
                    ReflexResultsPerLevel currentLevelDataSet = reflexResults.reflexResultsPerLevel[levelIndex];
                    ReflexTest reflexTest = new ReflexTest();
                    ReflexTestsForThis.Add(reflexTest);
                    ImpMeasCond impMeasCond = new ImpMeasCond();
                    reflexTest.ImpMeasCond = impMeasCond;
                    // A nonzero ReflexDetected maps to result 0, and zero maps to 1.
                    reflexTest.result = (short)(currentLevelDataSet.ReflexDetected != 0 ? 0 : 1);
                    impMeasCond.signalLevel = (short)StapToneDbLevelsUsed[levelIndex];
                    // Tone index 4, which exists only when 5 tones are stored, gets signal type 1;
                    // all other tones get 4.
                    impMeasCond.signalType = (short)(toneIndex == 4 ? 1 : 4);
                    impMeasCond.signalOutput = (short)(reflexType == ReflexType.Ipsilateral ? 1 : 2);
                    impMeasCond.frequency = (short)StapToneFrequenciesUsed[toneIndex];
                    impMeasCond.pressure = currentLevelDataSet.ActualPressureAtWhichReflexWasPerformed;
                    impMeasCond.probeFreq = 226;
                    impMeasCond.testType = (short)TestType.REFLEX;
                    // Canal volume is set only for levels actually tested; untested levels leave
                    // it at its default.
                    if (currentLevelDataSet.ThisReflexLevelTested != 0)
                    {
                        impMeasCond.canalVol = new Compliance((short)currentLevelDataSet.MaxReflexCompliance);
                    }
                    // For the selected tone, each level gets the trace with the same index, so
                    // traces here are treated per level rather than per tone.
                    if (SingleReflexToneFrequency == toneIndex)
                    {
                        reflexTest.ReflexCrv = reflexCurves[levelIndex];
                    }

                    ReflexTests.Add(reflexTest);
                }

            }
            return ReflexTests;
        }
        /// <summary>
        /// Here each trace belongs to a tone. A tone's curve goes to its first level whose Result
        /// is nonzero, or, failing that, to its last tested level.
        /// </summary>
        private IList<ReflexTest> GetReflexTestsMultiTone()
        {
            IList<ReflexTest> ReflexTests = new List<ReflexTest>();
            var reflexCurves = ReflexCurves;

            for (int toneIndex = 0; toneIndex < reflexResultsPerTone.Length; toneIndex++)
            {
                ReflexResultsPerTone reflexResults = reflexResultsPerTone[toneIndex];
                bool foundForThisTone = false;
                List<ReflexTest> ReflexTestsForThis = new List<ReflexTest>();
                for (int levelIndex = 0; levelIndex < reflexResults.reflexResultsPerLevel.Length; levelIndex++)
                {
                    ReflexResultsPerLevel currentLevelDataSet = reflexResults.reflexResultsPerLevel[levelIndex];
                    ReflexTest reflexTest = new ReflexTest();
                    ReflexTestsForThis.Add(reflexTest);
                    ImpMeasCond impMeasCond = new ImpMeasCond();
                    reflexTest.ImpMeasCond = impMeasCond;
                    reflexTest.result = (short)(currentLevelDataSet.ReflexDetected != 0 ? 0 : 1);
                    impMeasCond.signalLevel = (short)StapToneDbLevelsUsed[levelIndex];
                    impMeasCond.signalType = (short)(toneIndex == 4 ? 1 : 4);
                    impMeasCond.signalOutput = (short)(reflexType == ReflexType.Ipsilateral ? 1 : 2);
                    impMeasCond.frequency = (short)StapToneFrequenciesUsed[toneIndex];
                    impMeasCond.pressure = currentLevelDataSet.ActualPressureAtWhichReflexWasPerformed;
                    impMeasCond.probeFreq = 226;
                    impMeasCond.testType = (short)TestType.REFLEX;
                    if (currentLevelDataSet.ThisReflexLevelTested != 0)
                    {
                        impMeasCond.canalVol = new Compliance((short)currentLevelDataSet.MaxReflexCompliance);
                    }
                    // After the first hit the slot is replaced with an empty ReflexCrv, so later
                    // hits for the same tone get an empty curve rather than the same one again.
                    if (reflexTest.Result != 0)
                    {
                        reflexTest.ReflexCrv = reflexCurves[toneIndex];
                        foundForThisTone = true;
                        reflexCurves[toneIndex] = new ReflexCrv();
                    }

                    ReflexTests.Add(reflexTest);
                }

                // Walks back from the last level so the curve lands on the highest tested level;
                // if no level was tested, the tone gets no curve.
                if (!foundForThisTone)
                {
                    for (int levelIndex = ReflexTestsForThis.Count - 1; levelIndex >= 0; levelIndex--)
                    {
                        ReflexResultsPerLevel currentLevelDataSet = reflexResults.reflexResultsPerLevel[levelIndex];
                        ReflexTest reflexTest = ReflexTestsForThis[levelIndex];
                        if (currentLevelDataSet.ThisReflexLevelTested != 0)
                        {
                            reflexTest.ReflexCrv = reflexCurves[toneIndex];
                            break;
                        }
                    }
                }

            }
            return ReflexTests;
        }


    }

    /// <summary>
    /// Four 16-bit values per level, read in field order.
    /// </summary>
    public class ReflexResultsPerLevel
    {
        public ushort ThisReflexLevelTested;
        public ushort ReflexDetected;
        public short MaxReflexCompliance;
        public short ActualPressureAtWhichReflexWasPerformed;
        public static ReflexResultsPerLevel Read(DataReader reader)
        {
            return new ReflexResultsPerLevel()
            {
                ThisReflexLevelTested = reader.ReadUInt16(),
                ReflexDetected = reader.ReadUInt16(),
                MaxReflexCompliance = reader.NextInt16(),
                ActualPressureAtWhichReflexWasPerformed = reader.NextInt16()
            };
        }
    }

    /// <summary>
    /// Three header values and then exactly 4 level records, 19 values in all; the level count is
    /// the literal 4, equal to NO_OF_STAP_LEVELS.
    /// </summary>
    public class ReflexResultsPerTone { 
        public short FirstMaxReflexCompliance;
        public ushort LowestSPLAtWhichReflexFound;
        public ushort AtLeastOneReflexDetected;
        public ReflexResultsPerLevel[] reflexResultsPerLevel;
        public static ReflexResultsPerTone Read(DataReader reader)
        {
            ReflexResultsPerTone reflexResultsPerTone = new ReflexResultsPerTone();

            reflexResultsPerTone.FirstMaxReflexCompliance = reader.NextInt16();
            reflexResultsPerTone.LowestSPLAtWhichReflexFound = reader.ReadUInt16();
            reflexResultsPerTone.AtLeastOneReflexDetected = reader.ReadUInt16();

            reflexResultsPerTone.reflexResultsPerLevel = new ReflexResultsPerLevel[4];
            for (int i = 0; i < 4; i++)
            {
                reflexResultsPerTone.reflexResultsPerLevel[i] = ReflexResultsPerLevel.Read(reader);
            }

            return reflexResultsPerTone;
        }
    }
}
