/*
 * Builds tympanometer record files byte by byte in the device's word layout for each format
 * version. It imports them through TympFile and checks what the import, storage, comparison,
 * export and display code make of them. RecordWriter collects 16-bit little-endian words, and
 * Record writes a shared header followed by one block per ear, left first. Each block comes from
 * Test6, Test8, Test11 or TestExt, chosen by version, and the last three also append Reflexes
 * blocks. Import hands the bytes to TympFile.BuildFromFile through a temporary file, and the tests
 * round-trip the imported sessions through the parser, Noah binary streams and XML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using ObdeVex.Model;
using ObdeVex.Model.Tympanometer;
using ObdeVex.Modules.Tympanometer.Model;
using Xunit;

namespace ObdeVex.Tests
{
    public class Part013TympanometerTests
    {
        /// <summary>Writes a tympanometer record word by word (16-bit little-endian), in the device's layout.</summary>
        private class RecordWriter
        {
            /// <summary>
            /// Bytes accumulate in write order; ToArray copies them out, so the writer can keep
            /// growing afterwards.
            /// </summary>
            private readonly List<byte> bytes = new List<byte>();

            public RecordWriter Words(params int[] values)
            {
                foreach (int value in values)
                {
                    // Low byte first, then high byte; the casts keep only 8 bits each, so a value
                    // is cut to 16 bits: -50 becomes 0xCE 0xFF (two's complement) and 4711
                    // (0x1267) becomes 0x67 0x12.
                    bytes.Add((byte)value);
                    bytes.Add((byte)(value >> 8));
                }
                // Returning the writer lets the record builders chain their calls.
                return this;
            }

            /// <summary>
            /// A new int array holds only zeros, so this writes count zero words, 2 × count bytes.
            /// </summary>
            public RecordWriter Zeros(int count) => Words(new int[count]);

            /// <summary>One character a word, then a terminating word.</summary>
            public RecordWriter Text(string text, int length) => Words(Enumerable.Range(0, length).Select(i => i < text.Length ? (int)text[i] : 0).ToArray()).Words(0);

            public byte[] ToArray() => bytes.ToArray();
        }

        /// <summary>
        /// Default peak pressures for the two ears; several assertions expect these plus a baseline
        /// mode's index.
        /// </summary>
        private const int LeftPressure = -50;
        private const int RightPressure = 25;

        /// <summary>
        /// A record of the given format version for patient "ABC", serial number "SN-4711" (shorter than
        /// its field), taken 2 July 2021 03:04:05, with a block for each ear (by default the left ear's
        /// pressure -50, the right ear's 25). Part 044's tests store such records in Noah.
        /// </summary>
        internal static byte[] Record(int version, bool leftValid, int probe = 226, int mode = 0, bool reflexes = false,
            int leftPressure = LeftPressure, int rightPressure = RightPressure, bool rightValid = true, int samples = 10)
        {
            // The first word is the format version, which decides every later layout choice.
            RecordWriter w = new RecordWriter().Words(version);
            // Version 6 stores the serial number as one numeric word; the others store 9
            // characters plus a terminator, 10 words.
            if (version == 6) w.Words(4711); else w.Text("SN-4711", 9);
            // After the name (3 characters, terminator, one more zero word) come seconds, minutes,
            // hours, day, month from zero and year from 1900: 5, 4, 3, 2, 6, 121 reads back as 2
            // July 2021 03:04:05.
            w.Text("ABC", 3).Words(0).Words(5, 4, 3, 2, 6, 121, 0, 0, 0).Zeros(8).Zeros(3);
            // Validity words for the left and right ear, then one padding word for versions 6 and
            // 9 and two for the rest.
            w.Words(leftValid ? 1 : 0, rightValid ? 1 : 0).Zeros(version == 6 || version == 9 ? 1 : 2);
            // The left block must come first; the import test expects LeftPressure on the left
            // ear.
            foreach (int pressure in new[] { leftPressure, rightPressure })
            {
                // Versions 7 to 10 fall to Test8, and every version above 11 to TestExt.
                if (version == 6) Test6(w, pressure, probe);
                else if (version < 11) Test8(w, version, pressure, probe, reflexes);
                else if (version == 11) Test11(w, pressure, probe, mode, samples);
                else TestExt(w, version, pressure, probe, mode, reflexes, samples);
            }
            return w.ToArray();
        }

        private static void Test6(RecordWriter w, int pressure, int probe)
        {
            // A 1, the four reflex levels, the four tones and a zero, framed by 4 and then 95 zero
            // words.
            w.Zeros(4).Words(1, 85, 90, 95, 100, 500, 1000, 2000, 4000, 0).Zeros(4 * 19 + 19);
            // Pressure is the fifth word and the probe frequency the eleventh; the 900 and 500
            // match Summary's values.
            w.Words(0, 1, 0, 0, pressure, 0, 0, 900, 500, 0, probe, 0, 0, 0, 0, 0, 10, -400, 200);
            // The curve is the ramp 0 to 99, followed by 200 zero words.
            w.Words(Enumerable.Range(0, 100).ToArray()).Zeros(100).Zeros(100);
        }

        private static void Test8(RecordWriter w, int version, int pressure, int probe, bool reflexes)
        {
            int flag = reflexes ? 1 : 0;
            // The reflex flag is written twice here, against once (or twice for contra versions)
            // in TestExt.
            w.Zeros(4).Words(1, flag, flag, 0, pressure, 0, 0, 900, 500, 0, probe, 0, 0, 0, 10, -400, 200);
            w.Words(Enumerable.Range(0, 100).ToArray()).Zeros(100);
            // Two blocks, each of five tones because the version is below 12.
            Reflexes(w, version);
            Reflexes(w, version);
        }

        /// <summary>The summary of one baseline mode: valid peak at the pressure, a baseline immittance, canal volume 900, peak 500.</summary>
        private static void Summary(RecordWriter w, int pressure, int baseline) => w.Words(1, 0, pressure, 0, baseline, 0, 900, 500);

        /// <summary>
        /// Multi-mode tests: 100 samples of immittance 300 at phase 0, `samples` of them in the curve;
        /// mode i has peak pressure (pressure + i) and a baseline immittance of 100 + 50 i.
        /// </summary>
        private static void Test11(RecordWriter w, int pressure, int probe, int mode, int samples)
        {
            // The mode word selects the baseline mode: mode 2 reads back as BASELINE_200_VECTOR
            // with that mode's peak pressure.
            w.Zeros(4).Words(1, 0, 0, 0, mode, 0, probe, 0, 0, samples, -400, 200);
            // Five summaries: for the left ear, mode 0 peaks at -50 over baseline 100 and mode 4
            // at -46 over baseline 300.
            for (int i = 0; i < 5; i++) Summary(w, pressure + i, 100 + 50 * i);
            // 100 pairs of (300, 0), 200 words; only the first `samples` of them belong to the
            // curve.
            for (int i = 0; i < 100; i++) w.Words(300, 0);
            w.Zeros(100);
            Reflexes(w, 11);
            Reflexes(w, 11);
        }

        private static void TestExt(RecordWriter w, int version, int pressure, int probe, int mode, bool reflexes, int samples)
        {
            // Versions 12 and 14 carry a second reflex flag and a second reflex block.
            bool contra = version == 12 || version == 14;
            int flag = reflexes ? 1 : 0;
            // In the extended layouts the 100 curve pairs come before the header words.
            for (int i = 0; i < 100; i++) w.Words(300, 0);
            w.Zeros(4);
            // Versions 14 and up insert one extra word before the flags.
            if (version >= 14) w.Words(0);
            w.Words(1, flag);
            if (contra) w.Words(flag);
            w.Words(0, mode, 0, probe, 0, 0, samples, -400, 200);
            // Version 13 holds only the first mode's summary.
            for (int i = 0; i < (version == 13 ? 1 : 5); i++) Summary(w, pressure + i, 100 + 50 * i);
            w.Zeros(100);
            // With reflexes, version 14 yields 2 blocks × 4 tones × 4 levels = 32 reflexes, and
            // version 15 yields 16.
            for (int i = 0; i < (contra ? 2 : 1); i++) Reflexes(w, version);
        }

        /// <summary>
        /// One probe's reflex block: tones 500, 1000, 2000 and 4000 Hz (and an unused fifth before
        /// version 12) at levels 85, 90, 95 and 100 dB, all tested, the device flag set at the two
        /// lower levels; each tone's trace runs from -50 to 190 in steps of 10.
        /// </summary>
        private static void Reflexes(RecordWriter w, int version)
        {
            // Below version 12 the unused fifth tone (frequency 0) still gets its levels and its
            // trace.
            int tones = version < 12 ? 5 : 4;
            w.Words(500, 1000, 2000, 4000);
            if (tones == 5) w.Words(0);
            if (version >= 12) w.Zeros(2);
            for (int tone = 0; tone < tones; tone++)
            {
                w.Zeros(3);
                // Each level writes 1, the device flag (set at level indices 0 and 1), 100 + level
                // and -10.
                for (int level = 0; level < 4; level++) w.Words(1, level < 2 ? 1 : 0, 100 + level, -10);
            }
            w.Words(85, 90, 95, 100).Zeros(3);
            // 25 trace points from -50 to 190, which read back as YMin -0.05 and YMax 0.19.
            for (int tone = 0; tone < tones; tone++) w.Words(Enumerable.Range(0, 25).Select(i => i * 10 - 50).ToArray());
        }

        private static TympFile Import(byte[] record)
        {
            // GetTempFileName creates the empty file, which WriteAllBytes then overwrites.
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(file, record);
                return TympFile.BuildFromFile(file);
            }
            finally
            {
                // The finally block removes the file even when BuildFromFile throws.
                File.Delete(file);
            }
        }

        [Theory]
        [InlineData(6, "TympFile6_9", "TympTest6")]
        [InlineData(8, "TympFile8", "TympTest8")]
        [InlineData(9, "TympFile6_9", "TympTest8")]
        [InlineData(11, "TympFile11", "TympTest11")]
        [InlineData(12, "TympFileExt", "TympTestExt")]
        [InlineData(13, "TympFileExt", "TympTestExt")]
        [InlineData(14, "TympFileExt", "TympTestExt")]
        [InlineData(15, "TympFileExt", "TympTestExt")]
        public void ARecordFileOfEachFormatVersionIsImported(int version, string fileType, string testType)
        {
            // reflexes: true sets the flag words in the Test8 and TestExt layouts; the other
            // layouts ignore it.
            TympFile file = Import(Record(version, true, reflexes: true));

            Assert.Equal(fileType, file.GetType().Name);
            Assert.Equal("ABC", file.RecordSummary.PatientName);
            Assert.Equal(new DateTime(2021, 7, 2, 3, 4, 5), file.m_readingTaken);
            Assert.Equal(new[] { testType, testType }, new[] { file.left.tympTest.GetType().Name, file.right.tympTest.GetType().Name });
            Assert.Equal(new[] { LeftPressure, RightPressure }, new int[] { file.left.TympTest.Pressure, file.right.TympTest.Pressure });
            Assert.Equal(226, file.right.TympTest.MeasCond.ProbeFreq);
            Assert.True(file.left.IsLeftEar);
            Assert.Equal(file.m_readingTaken, file.right.Taken);

            // Version 5 has no layout; Assert.Throws passes only for exactly Exception, not a
            // subclass.
            Assert.Throws<Exception>(() => TympFile.BuildFromBytes("old", new RecordWriter().Words(5).ToArray()));
        }

        [Fact]
        public void AVersion9RecordWithAnInvalidLeftEarReadsItsRightEar()
        {
            // The left validity word is 0, so no left session is built, yet the right block is
            // still found after the left one's bytes.
            TympFile file = Import(Record(9, false));

            Assert.Null(file.left);
            Assert.Equal(RightPressure, file.right.TympTest.Pressure);
            Assert.Equal(226, file.right.TympTest.MeasCond.ProbeFreq);
        }

        [Fact]
        public void ATympanogramIsStoredAndLoadedWithItsModeAndFormatVersion()
        {
            // Probe 1000 and mode 2 differ from the defaults, so the round trip must carry them
            // over.
            TympFile file = Import(Record(11, true, probe: 1000, mode: 2));
            TympanogramParser parser = new TympanogramParser();

            byte[] data = parser.Serialize(file);

            Assert.True(parser.CanParse(data));
            // A null input answers false rather than throwing.
            Assert.False(parser.CanParse(null));
            Assert.True(parser.TryParse(data, out TympFile loaded));
            TympTest11 test = Assert.IsType<TympTest11>(loaded.left.tympTest);
            Assert.Equal(file.left.tympTest, test);
            Assert.Equal(BaselineMode.BASELINE_200_VECTOR, test.BaselineModeUsed);
            Assert.Equal(11, test.VersionInfo.version);
            // Mode 2 takes summary index 2: -50 + 2 = -48.
            Assert.Equal(LeftPressure + 2, test.pressure);
            DateTime date = default;
            Assert.True(parser.TryGetTestDate(data, ref date));
            Assert.Equal(new DateTime(2021, 7, 2, 3, 4, 5), date);
            Assert.Equal(TestType.Tympanometry, parser.TestType);
        }

        [Fact]
        public void ATympanogramWithoutCurvesIsStoredComparedAndExported()
        {
            TympanogramParser parser = new TympanogramParser();
            // Version 11 with no curve samples, version 15 with reflexes and no samples, and
            // version 15 with no reflexes and 10 samples.
            foreach (TympFile file in new[] { Import(Record(11, true, samples: 0)), Import(Record(15, true, reflexes: true, samples: 0)), Import(Record(15, true)) })
            {
                Assert.True(parser.TryParse(parser.Serialize(file), out TympFile loaded));
                Assert.Equal(file.left.tympTest, loaded.left.tympTest);
                using (XmlTextWriter writer = new XmlTextWriter(new StringWriter()))
                {
                    // Export only has to complete without throwing; its XML is not inspected.
                    file.left.Export(writer);
                }
            }
        }

        [Fact]
        public void EachBaselineModeShowsItsOwnCurvesAndSummary()
        {
            TympFile file = Import(Record(15, true, probe: 1000));
            TympTest test = file.left.tympTest;

            List<TympTestView> views = TympTestView.Builder.ForTympTest(test).BuildAll();

            Assert.Equal(new[] { FullBaselineMode.Scalar200, FullBaselineMode.Scalar400, FullBaselineMode.Vector200, FullBaselineMode.Vector400, FullBaselineMode.YBG },
                views.Select(v => v.FullBaselineMode).ToArray());
            // The first sample (immittance 300) less each mode's baseline: the scalar modes subtract
            // magnitudes, the vector modes vectors; YBG shows the raw V, Y and X curves.
            Assert.Equal(new[] { "200", "150", "100", "50", "300 0 300" },
                views.Select(v => string.Join(" ", v.Readings.Select(r => r.ComplPoint[0].Compliance.Arg1))));
            Assert.Equal(TympanogramValues.YBG, views[4].ValuesBeingDisplayed);
            // Vector400 is the fourth mode (index 3), so its peak is -50 + 3 = -47.
            Assert.Equal(LeftPressure + 3, TympTools.GetSummaryInfo(test, FullBaselineMode.Vector400).peakPressure);
            Assert.Equal(5, TympFileHelpers.GetAvailableBaselineModes(file).Length);
            // A version 8 record offers only the single Scalar200 mode.
            Assert.Equal(new[] { FullBaselineMode.Scalar200 }, TympFileHelpers.GetAvailableBaselineModes(Import(Record(8, true))));
        }

        [Fact]
        public void ReflexesAreFoundByFrequencyLevelAndType()
        {
            TympTest test = Import(Record(14, true, reflexes: true)).left.tympTest;

            // Two reflex blocks of 4 tones × 4 levels each.
            Assert.Equal(32, test.reflexes.Count);
            Assert.Equal(new short[] { 500, 1000, 2000, 4000 }, test.ReflexFrequenciesUsed().Cast<short>());
            Assert.Equal(new short[] { 85, 90, 95, 100 }, test.ReflexLevelsUsed(ReflexType.Contralateral).Cast<short>());
            // A level whose device flag is set reads as Result 0 (no reflex); the first level with a
            // reflex holds the tone's curve.
            Assert.Equal(0, test.GetReflexTest(1000, 90, ReflexType.Ipsilateral).Result);
            // Level indices 0 and 1 carry the flag, so the first reflex is level index 2, 95 dB.
            ReflexTest first = test.FindFirstReflex(1000, ReflexType.Ipsilateral);
            Assert.Equal(95, first.ImpMeasCond.SignalLevel);
            Assert.Same(first, test.FindFirstGraph(1000, ReflexType.Ipsilateral));
            // The trace ends, -50 and 190, scaled down by 1000.
            Assert.Equal(new[] { -0.05, 0.19 }, new[] { first.YMin, first.YMax });
            ReflexTest last = test.GetLastReflexTest(4000, ReflexType.Contralateral);
            Assert.Equal(new object[] { (short)100, ReflexType.Contralateral, true }, new object[] { last.ImpMeasCond.SignalLevel, last.Type, last.ReflexTestWasPerformed });
        }

        [Fact]
        public void EditedResultsAreTrackedAsChanges()
        {
            ImpedanceSession session = Import(Record(15, true, reflexes: true)).left;
            ITympTest test = session.TympTest;
            // A freshly imported record holds no changes.
            Assert.False(session.HasChanged);

            ReflexTest reflex = session.tympTest.reflexes[0];
            var raised = new List<short>();
            reflex.ReflexResultChanged += (r, value) => raised.Add(value);
            // Assigning an unchanged value raises no event and records no change, as the empty
            // list and the false check show.
            reflex.Result = reflex.Result;
            Assert.False(session.HasChanged);
            reflex.Result = 1;
            Assert.Equal(new short[] { 1 }, raised);
            Assert.True(reflex.HasChanged && session.HasChanged);

            // A new import is needed because the first session has already changed.
            test = Import(Record(15, true)).left.TympTest;
            test.Result = TympTestResult.AD;
            Assert.True(test.HasChanged);
            Assert.Equal("AD", ((TympTest)test).ResultString);
        }

        [Fact]
        public void ASessionIsSavedAndLoadedInTheNoahBinaryLayout()
        {
            ImpedanceSession session = Import(Record(15, true, reflexes: true)).left;
            // The result is changed before saving, so the comparison below checks that the edit
            // survives.
            session.TympTest.Result = TympTestResult.B;
            MemoryStream data = new MemoryStream();
            MemoryStream privateData = new MemoryStream();

            session.NoahSave(new BinaryWriter(data), new BinaryWriter(privateData));
            ImpedanceSession loaded = ImpedanceSession.NoahLoad(true, new BinaryReader(new MemoryStream(data.ToArray())), new BinaryReader(new MemoryStream(privateData.ToArray())));

            TympTest saved = session.tympTest;
            TympTest read = loaded.tympTest;
            Assert.Equal(new object[] { saved.pressure, saved.result, saved.measCond, saved.canalVolume, saved.maxCompl, saved.gradient, saved.complCrv },
                new object[] { read.pressure, read.result, read.measCond, read.canalVolume, read.maxCompl, read.gradient, read.complCrv });
            // Version 15 has one reflex block: 4 tones × 4 levels = 16.
            Assert.Equal(16, read.reflexes.Count);
            Assert.Equal(saved.reflexes, read.reflexes);
            Assert.Equal(new object[] { session.Taken, session.Filename, session.SerialNumber }, new object[] { loaded.Taken, loaded.Filename, loaded.SerialNumber });
        }

        [Fact]
        public void ACurveOfMoreThanAHundredPointsIsLoadedWhole()
        {
            // 150 points are more than the 100 samples a record holds, so the load must not stop
            // at 100.
            ComplCrv curve = new ComplCrv(Enumerable.Range(0, 150).Select(i => (short)i).ToArray(), 150);
            MemoryStream data = new MemoryStream();

            curve.NoahSave(new BinaryWriter(data));

            Assert.Equal(curve, ComplCrv.NoahLoad(new BinaryReader(new MemoryStream(data.ToArray()))));
        }

        [Fact]
        public void AnExportedSessionReadsBackWithItsResult()
        {
            ImpedanceSession session = Import(Record(15, true, reflexes: true)).left;
            // C replaces the imported result, so reading back C shows the exported value came from
            // the edit.
            session.TympTest.Result = TympTestResult.C;
            StringWriter text = new StringWriter();

            using (XmlTextWriter writer = new XmlTextWriter(text))
            {
                session.Export(writer);
            }
            TympTestExt read = new TympTestExt();
            read.ReadXml(XmlReader.Create(new StringReader(text.ToString())));

            Assert.Equal(TympTestResult.C, read.result);
            // Equality covers the whole test as well as its result.
            Assert.Equal(session.tympTest, read);
        }
    }
}
