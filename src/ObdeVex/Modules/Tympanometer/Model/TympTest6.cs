/*
 * Reads one stored tympanometry test from a binary reader and fills the inherited measurement
 * condition, reflex list, pressure, gradient, volume and compliance values and compliance curve.
 * Four per-frequency reflex blocks and one acoustic block are read into two candidate lists, and
 * the stored contraQuiet value decides which list becomes reflexes. Summary indices, a 100-point
 * compliance curve cut to a stored window and four 25-point reflex curves follow, and the reflex
 * curves are then attached to the chosen reflexes. Each read advances the reader, so every read,
 * including those whose values are discarded, must stay in this exact order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ObdeVex.Modules.Tympanometer.Model
{
    [DataContract(Name = "TympTest6", Namespace = "https://www.bralera.example/")]
    public class TympTest6: TympTest
    {
        /// <summary>
        /// Reads in a fixed order with no length checks, so a reader that runs short stops the load
        /// at whatever read runs out.
        /// </summary>
        internal override void Load(DataFormatVersionInfo dataFormatVersionInfo, DataReader reader)
        {
            measCond = new TyMeasCond();
            measCond.recordMode = 1;
            ushort scopId = reader.ReadUInt16();
            ushort scopExtraId = reader.ReadUInt16();
            ushort scopChannelMask = reader.ReadUInt16();
            ushort scopOperatingParameters = reader.ReadUInt16();

            // contraQuiet selects which blocks are kept: 1 keeps all ipsi entries, 0 keeps only
            // the second frequency's entries, and 2 keeps only the acoustic entries.
            ushort contraQuiet = reader.ReadUInt16();
            // Indexed by reflex instance (0 to 3), not by frequency; freqRef is indexed by
            // frequency, and only its first four entries are used.
            ushort[] contraLevel = reader.ReadUInt16Array(4);
            ushort[] freqRef = reader.ReadUInt16Array(5);

            List<ReflexTest> ipsiReflexes = new List<ReflexTest>();
            List<ReflexTest> acousticTests = new List<ReflexTest>();

            // get ipsi
            for (int hz = 0; hz < 4; hz++)
            {
                reader.NextInt16(); // TyTests[hz].noiseDynamicRange
                reader.ReadUInt16(); // tymp.tyTests[hz].clickType
                reader.ReadUInt16(); // tymp.tyTests[hz].noiseOptions, OR flags hold the following information: TYN_B_CLAMP in bit 1, TYN_B_IEC_A_WGT in bit 0.

                for (int instance = 0; instance < 4; instance++)
                {
                    ReflexTest reflex = new ReflexTest();

                    ushort reflType = reader.ReadUInt16(); // tymp.tyTests[hz].reflType
                    ushort reflectResult = reader.ReadUInt16(); // tymp.tyTests[hz].testResults[reflexInstance].reflResult
                    short vcompl = reader.NextInt16();
                    short pressure = reader.NextInt16();

                    ImpMeasCond condition = new ImpMeasCond();
                    reflex.ImpMeasCond = condition;
                    // Inverts the stored flag: a nonzero reflResult gives result 0 and a zero
                    // reflResult gives result 1.
                    reflex.result = (short)(reflectResult != 0 ? 0 : 1);
                    condition.signalLevel = (short) contraLevel[instance];
                    condition.signalType = 1;
                    condition.signalOutput = 1;
                    // With contraQuiet 0 each kept reflex gets 1000 Hz, whatever freqRef holds.
                    if (contraQuiet == 0) // low freq
                        condition.frequency = 1000;
                    else
                        condition.frequency = (short) freqRef[hz];
                    condition.pressure = pressure;
                    condition.probeFreq = 226;
                    condition.testType = 3;
                   
                    // A zero reflType leaves canalVol unset, although vcompl is still read.
                    if (reflType != 0)
                    {
                        condition.canalVol = new Compliance(vcompl);
                    }

                    // && binds tighter than ||, so contraQuiet 1 adds all 16 entries (4
                    // frequencies by 4 instances), contraQuiet 0 adds the 4 from hz 1, and any
                    // other value adds none.
                    if (contraQuiet == 1 || contraQuiet == 0 && hz == 1)
                        ipsiReflexes.Add(reflex);
                }
            }

            // get acoustics
            for (int hz = 0; hz < 1; hz++)
            {
                reader.NextInt16(); // tymp.tyTests[1].noiseDynamicRange
                reader.ReadUInt16(); // tymp.tyTests[hz].clickType
                reader.ReadUInt16(); // tymp.tyTests[hz].noiseOptions, OR flags hold the following information: TYN_B_CLAMP in bit 1, TYN_B_IEC_A_WGT in bit 0.

                for (int instance = 0; instance < 4; instance++)
                {
                    ReflexTest reflex = new ReflexTest();

                    ushort reflType = reader.ReadUInt16(); // tymp.tyTests[hz].reflType
                    ushort reflectResult = reader.ReadUInt16(); // tymp.tyTests[hz].testResults[reflexInstance].reflResult
                    short vcompl = reader.NextInt16();
                    // In this block the fourth word goes into condition.pressure, where the ipsi
                    // block stores its pressure word.
                    short vpeak = reader.NextInt16();

                    ImpMeasCond condition = new ImpMeasCond();
                    reflex.ImpMeasCond = condition;
                    reflex.result = (short)(reflectResult != 0 ? 0 : 1);
                    condition.signalLevel = (short) contraLevel[instance];
                    condition.signalType = 4; // Acoustic reflex
                    condition.signalOutput = 1;
                    condition.frequency = 0;
                    condition.pressure = vpeak;
                    condition.probeFreq = 226;
                    condition.testType = 3;
                    if (reflType != 0)
                    {
                        condition.canalVol = new Compliance(vcompl);
                    }
                    // Only contraQuiet 2 keeps these four entries, so the two lists never both
                    // have entries.
                    if (contraQuiet == 2)
                        acousticTests.Add(reflex);
                }
            }

            // if no ipsilateral real-time tests, use acoustic, can't have both.
            if (acousticTests.Count > 0)
                reflexes = acousticTests;
            else
                reflexes = ipsiReflexes;

            ushort clampRms = reader.ReadUInt16(); // tymp.tyMeasure.measIndex.level.clampRms
            ushort clampLevels = reader.ReadUInt16(); // tymp.tyMeasure.measIndex.level.clampLevels, plus 2 bits for OR flags: TYF_B_OPTIONS_REVISED_MEAS (opnested in bit 1) and TYF_B_IEC_A_WGT (bit 0)
            // reflexes refers to one of the two lists, so Clear empties that list and leaves no
            // reflexes when clampLevels is zero.
            if (clampLevels == 0)
            {
                reflexes.Clear();
            }

            ushort measDetails = reader.ReadUInt16(); // AutoGrayed, Function, Probe frequency, Manual EarCanalVolume, Pressure mode, NoToPD, Release, ReflexStimulus
            ushort disp_err_code = reader.ReadUInt16();
            short presOffset = reader.NextInt16();
            pressure = presOffset;
            ushort compliance8= reader.ReadUInt16(); // complAtPresOff

            ushort gradientValue = reader.ReadUInt16(); // tymp.tyMeasure.measIndex.gradient

            gradient = new Gradient((short) gradientValue);

            ushort canalVol = reader.ReadUInt16(); // tymp.tyMeasure.measIndex.canalVol
            canalVolume = new Compliance((short) canalVol);

            ushort maxCompl04 = reader.ReadUInt16();
            maxCompl = new Compliance((short) maxCompl04);
            reader.ReadUInt16(); // tymp.tyMeasure.measIndex.tmPressTolerIndex not used anywhere
            ushort probeFreq = reader.ReadUInt16(); // tymp.tyMeasure.measIndex.probeFreq
            measCond.probeFreq = (short)probeFreq;

            ushort prevComment = reader.ReadUInt16(); // tymp.tyMeasure.measIndex.prevComments
            ushort sweepType = reader.ReadUInt16(); // tymp.tyMeasure.sweepInfo.sweepType
            reader.ReadUInt16(); // tymp.tyMeasure.sweepInfo.pressureDir
            ushort sweepSpeed = reader.ReadUInt16(); // tymp.tyMeasure.sweepInfo.sweepSpeed
            measCond.sweepSpeed = (short)sweepSpeed;

            ushort pressurePointer = reader.ReadUInt16();
            ushort measureLength = reader.ReadUInt16();
            short rawyPoint0 = reader.NextInt16();
            short measurePoint2 = reader.NextInt16();

            short[] tmY = reader.ReadInt16Array(100);

            // Calculate tmX
            short[] scale = new short[100];

            // The difference is cast to short before dividing; with rawyPoint0 -400 and
            // measurePoint2 200 the step is 600 / 100 = 6.
            float presScale = (short)(measurePoint2 - rawyPoint0) / 100f;
            float startPresF = rawyPoint0;

            // Builds 100 evenly spaced pressures from rawyPoint0; with the example above scale
            // runs -400, -394, ... up to 194, each sum truncated toward zero by the short cast.
            for (int loop = 0; loop < 100; loop++)
            {
                scale[loop] = (short)startPresF;
                startPresF += presScale;
            }

            short[] subTmY = new short[(int)measureLength];
            short[] subTmX = new short[(int)measureLength];

            // Takes measureLength points starting at pressurePointer from both arrays, so
            // Array.Copy throws if pressurePointer + measureLength exceeds 100.
            Array.Copy(tmY, (int)pressurePointer, subTmY, 0, (int)measureLength);
            Array.Copy(scale, (int)pressurePointer, subTmX, 0, (int)measureLength);
            complCrv = new ComplCrv(subTmY, subTmX, (int)measureLength);

            reader.ReadUInt16Array(100); // skipped, 100 words

            //  next goes 4 * 25 * 2 = 200 bytes of reflex data

            short[][] ref_x = new short[4][];
            // Four blocks of 25 words, one curve per reflex slot.
            for (int br = 0; br < 4; br++)
            {
                ref_x[br] = reader.ReadInt16Array(25);
            }

            // Reflex curves are attached only when measDetails is nonzero; otherwise the words
            // just read are dropped.
            if (measDetails != 0)
            {
                // Any exception here, such as prevComment being outside Consts.MaxDbLevels, is
                // discarded, and curves not yet attached stay unset.
                try
                {
                    int[] levels = new int[4];
                    for (int loop = 0; loop < 4; loop++)
                    {
                        // Four levels ending at MaxDbLevels[prevComment] in steps of 5 (sweepType
                        // 0) or 10; for a maximum of 105 that gives 90, 95, 100, 105 or 75, 85,
                        // 95, 105.
                        levels[loop] = Consts.MaxDbLevels[(int)prevComment] - (4 - loop - 1) * (sweepType == 0 ? 5 : 10);
                    }

                    // Four reflexes occur when contraQuiet is 0 or 2, and curves are then matched
                    // by position.
                    if (reflexes.Count == 4)
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            ReflexCrv rcrv = new ReflexCrv(ref_x[i]);
                            reflexes[i].ReflexCrv = rcrv;
                        }
                    }
                    else
                    {
                        // With any other count, such as the 16 entries from contraQuiet 1, each
                        // curve is matched by freqRef[i] through FindFirstReflex, then
                        // GetLastReflexTest, and a curve with no match is dropped.
                        for (int i = 0; i < 4; i++)
                        {
                            ReflexCrv rcrv = new ReflexCrv(ref_x[i]);
                            ReflexTest reflex = FindFirstReflex((short)freqRef[i], ReflexType.Ipsilateral);
                            if (reflex != null)
                            {
                                reflex.ReflexCrv = rcrv;
                            }
                            else
                            {
                                reflex = GetLastReflexTest((short)freqRef[i], ReflexType.Ipsilateral);
                                if (reflex != null)
                                {
                                    reflex.ReflexCrv = rcrv;
                                }
                            }
                        }
                    }
                }
                catch(Exception) {}
            }
        }
    }
}
