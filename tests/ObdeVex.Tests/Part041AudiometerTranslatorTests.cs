/*
 * Feeds hand-built audiometer dumps to Translator and flattens the returned XML into one line per
 * Measured element, so a whole dump is checked in a single array comparison. A dump is two header
 * bytes followed by blocks of one byte per level; the full dump adds bone conduction, UCL and
 * speech blocks after the air-conduction block.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Bralera.Hardware.Audiometer;
using Xunit;

namespace ObdeVex.Tests
{
    public class Part041AudiometerTranslatorTests
    {
        private const string Ns = "uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab";

        /// <summary>A dump: 2 header bytes and an air-conduction block where every level is absent (code 60).</summary>
        private static byte[] AirConductionOnly()
        {
            var data = new byte[2 + 22];
            // Bytes pair up per frequency, left then right, so index 2 is 125 Hz left and index 5
            // is 250 Hz right; 22 bytes give eleven frequency pairs.
            for (int i = 2; i < data.Length; i++)
            {
                data[i] = 60;
            }
            data[2] = 4;            // 125 Hz left: 0 dB
            data[5] = 0x40 | 10;    // 250 Hz right: 15 dB, masked
            return data;
        }

        /// <summary>Each Measured element as "ear conduction type: frequency/dB/masked dB ...".</summary>
        private static string[] Measured(XmlDocument doc)
        {
            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("a", Ns);
            return doc.SelectNodes("//a:Measured/*", ns).Cast<XmlElement>().Select(m =>
                m["Earside", Ns].InnerText + " " + m["ConductionTypes", Ns].InnerText + " " + m["Measurementtype", Ns].InnerText + ":" +
                string.Concat(m.SelectNodes("a:TonePoint|a:SpeechPoint", ns).Cast<XmlElement>().Select(p => m.LocalName == "Tone"
                    ? $" {p["Frequency", Ns].InnerText}/{p["IntensityUT", Ns].InnerText}/{p["IntensityMTMasked", Ns].InnerText}"
                    : $" {p["Intensity1", Ns].InnerText}/{p["Score", Ns].InnerText}"))).ToArray();
        }

        [Fact]
        public void TranslateDecodesEachBlockOfAFullDump()
        {
            // The extra 44 bytes hold bone conduction at 24 to 45 and UCL at 46 to 67, and the
            // last 48 start speech at 68, two bytes per entry, left entry then right.
            var data = AirConductionOnly().Concat(Enumerable.Repeat((byte)60, 44)).Concat(Enumerable.Repeat((byte)60, 48)).ToArray();
            data[24 + 21] = 59;     // bone conduction, 8000 Hz right: 137 dB
            data[46] = 1;           // UCL, 125 Hz left: -7 dB
            data[68] = 20; data[69] = 88;   // speech, first entry left: 40 dB, 88 %
            data[70] = 2; data[71] = 50;    // speech, first entry right: -5 dB, dropped

            var doc = Translator.Translate(data);

            Assert.Equal("SaData", doc.DocumentElement.LocalName);
            Assert.Equal(Ns, doc.DocumentElement.NamespaceURI);
            // An unmasked level prints int.MinValue as its masked value, and an ear whose levels
            // are all absent still yields an element with no points.
            Assert.Equal(new[]
            {
                $"Left AC HL: 125/0/{int.MinValue}",
                "Right AC HL: 250/15/15",
                "Left BC HL:",
                $"Right BC HL: 8000/137/{int.MinValue}",
                $"Left AC UCL: 125/-7/{int.MinValue}",
                "Right AC UCL:",
                "Left AC WR1: 40/88",
                "Right AC WR1:",
            }, Measured(doc));
        }

        [Fact]
        public void LoadFromFileOfAnAirConductionDumpAddsNoOtherBlocks()
        {
            var path = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(path, AirConductionOnly());

                var doc = Translator.LoadFromFile(path);

                // Only the two air-conduction elements appear, so a dump that ends after that
                // block adds no empty bone, UCL or speech elements.
                Assert.Equal(new[] { $"Left AC HL: 125/0/{int.MinValue}", "Right AC HL: 250/15/15" }, Measured(doc));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
