/*
 * Turns a raw audiometer record of up to 1024 bytes into an XmlDocument rooted at SaData, with one
 * Tone test and one Speech test under a single Session. LoadFromFile reads the file and passes the
 * bytes to Translate, which walks them with one running offset. It skips two leading bytes and
 * then reads fixed blocks in order: air-conduction thresholds always, then bone-conduction,
 * uncomfortable-level and speech blocks, each only while bytes remain. Every level byte is decoded
 * the same way, and each kept point is built by MakeTone or MakeSpeech in a scratch document and
 * imported into the result. Because the block order is fixed and the offset is shared, a later
 * block can only be reached by consuming every block before it.
 */
using System;
using System.Xml;
using System.IO;

namespace Bralera.Hardware.Audiometer
{
    /// <summary>
    /// Holds no instance state: all work is done by static members, and the public constructor
    /// creates an instance that stores nothing.
    /// </summary>
    public class Translator
    {
        public Translator()
        {
        }

        /// <summary>
        /// Reads at most the first 1024 bytes and hands Translate only the bytes read, so its
        /// block-presence checks see where a shorter file ends.
        /// </summary>
        public static XmlDocument LoadFromFile(String filename)
        {
            // The 1024-byte cap exceeds the 116 bytes that a record with every block uses.
            byte[] data = new byte[1024];
            using (FileStream fs = File.OpenRead(filename))
            {
                // Read returns the number of bytes actually read, so the array shrinks to that
                // length. An empty file gives a zero-length array, and Translate then throws
                // IndexOutOfRangeException on its first air-conduction read.
                Array.Resize(ref data, fs.Read(data, 0, 1024));
            }
            return Translate(data);
        }

        /// <summary>
        /// Consumes, from offset 2: 22 air-conduction bytes, then 22 bone-conduction, 22
        /// uncomfortable-level and 48 speech bytes, 116 in all. The air-conduction block is read
        /// with no length check, so input shorter than 24 bytes throws IndexOutOfRangeException.
        /// </summary>
        public static XmlDocument Translate(byte[] dataArray)
        {
            // Starting at 2 means the first two bytes are never read.
            int dataOffset = 2;
            XmlDocument doc = new XmlDocument();
            XmlNamespaceManager n = new XmlNamespaceManager(doc.NameTable);
            n.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");


            XmlElement root = doc.CreateElement("SaData", NS);
            doc.AppendChild(root);

            root.SetAttribute("Version", "2");
            // The attribute is placed in the xsi namespace, and its value pairs NS with the schema
            // file name.
            root.SetAttribute("schemaLocation", "http://www.w3.org/2001/XMLSchema-instance", "uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab AUDData.xsd");

            XmlElement session = doc.CreateElement("Session", NS);
            root.AppendChild(session);

            XmlElement protocol = doc.CreateElement("ProtocolName", NS);
            protocol.InnerText = "AC440";
            session.AppendChild(protocol);

            XmlElement test1 = doc.CreateElement("Test", NS);
            session.AppendChild(test1);

            test1.AppendChild(doc.CreateElement("TestName", NS)).InnerText = "Tone";

            // AppendChild returns the node it appended, so this one expression creates Data under
            // test1 and RecordedData under Data, and keeps RecordedData.
            XmlElement recordedData = (XmlElement)((XmlElement)test1.AppendChild(doc.CreateElement("Data", NS))).AppendChild(doc.CreateElement("RecordedData", NS));

            // Settings stays empty; it is appended first so every Measured element follows it.
            XmlElement settings = (XmlElement)recordedData.AppendChild(doc.CreateElement("Settings", NS));
            // The first Measured element receives the left-ear points and the second receives the
            // right-ear points; both are marked AC below.
            XmlElement measuredAC = (XmlElement)recordedData.AppendChild(doc.CreateElement("Measured", NS));
            XmlElement measuredBC = (XmlElement)recordedData.AppendChild(doc.CreateElement("Measured", NS));

            XmlElement toneACLeft = (XmlElement)measuredAC.AppendChild(doc.CreateElement("Tone", NS));
            XmlElement toneACRight = (XmlElement)measuredBC.AppendChild(doc.CreateElement("Tone", NS));

            toneACLeft.AppendChild(doc.CreateElement("Earside", NS)).InnerText = "Left";
            toneACLeft.AppendChild(doc.CreateElement("THCondidtion", NS)).InnerText = "Unaided";
            toneACLeft.AppendChild(doc.CreateElement("ConductionTypes", NS)).InnerText = "AC";
            toneACLeft.AppendChild(doc.CreateElement("Measurementtype", NS)).InnerText = "HL";
            toneACLeft.AppendChild(doc.CreateElement("SignalType", NS)).InnerText = "Tone";
            toneACLeft.AppendChild(doc.CreateElement("SignalTypeMasking", NS)).InnerText = "NB";
            toneACLeft.AppendChild(doc.CreateElement("PresentationType", NS)).InnerText = "Continuous";

            toneACRight.AppendChild(doc.CreateElement("Earside", NS)).InnerText = "Right";
            toneACRight.AppendChild(doc.CreateElement("THCondidtion", NS)).InnerText = "Unaided";
            toneACRight.AppendChild(doc.CreateElement("ConductionTypes", NS)).InnerText = "AC";
            toneACRight.AppendChild(doc.CreateElement("Measurementtype", NS)).InnerText = "HL";
            toneACRight.AppendChild(doc.CreateElement("SignalType", NS)).InnerText = "Tone";
            toneACRight.AppendChild(doc.CreateElement("SignalTypeMasking", NS)).InnerText = "NB";
            toneACRight.AppendChild(doc.CreateElement("PresentationType", NS)).InnerText = "Continuous";

            // Index j selects the ear: 0 is left and 1 is right, matching the byte order inside
            // each frequency pair.
            XmlElement[] toneNodeList = new XmlElement[] { toneACLeft, toneACRight };

            // i indexes frequencies, and each frequency takes a left byte and then a right byte,
            // so the byte for frequency i and ear j sits at offset 2 + 2i + j, 22 bytes in all.
            for (int i = 0; i < 11; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    byte db = dataArray[dataOffset++];
                    bool masked = false;
                    // Bit 0x40 marks a masked reading. Masking with 63 keeps the low six bits, so
                    // the level is 0 to 63; for example byte 0x54 (84) becomes masked with level
                    // 20.
                    if ((db & 0x40) != 0)
                    {
                        db &= 63;
                        masked = true;
                    }
                    // A level of 60 means no reading for this frequency and ear, so no TonePoint
                    // is emitted. This also applies to a masked byte whose low six bits are 60
                    // (0x7C).
                    if (db != 60)
                    {
                        // Level = (raw * 25 - 100) / 10, which gives 2.5 dB steps from -10, and
                        // integer division truncates toward zero. For example, raw 20 gives 40,
                        // raw 0 gives -10, raw 1 gives -75 / 10 = -7, and raw 63 gives 147.
                        int buadsDB = db;
                        buadsDB *= 25;
                        buadsDB -= 100;
                        buadsDB /= 10;
                        // MakeTone builds its node in a separate XmlDocument. ImportNode with deep
                        // set to true copies it into doc, because a node owned by another document
                        // cannot be appended directly.
                        toneNodeList[j].AppendChild(doc.ImportNode(MakeTone(frequencies[i], buadsDB, masked), true));
                    }
                }
            }

            // Entered when at least one byte follows the air-conduction block; the loop then reads
            // all 22 bytes, so the block is expected to be complete once it starts.
            if (dataOffset < dataArray.Length)
            {   //The bone conduction entry
                // Same layout, decoding and left/right order as the air-conduction block; only
                // ConductionTypes changes, to BC.
                XmlElement measuredAC_BC = (XmlElement)recordedData.AppendChild(doc.CreateElement("Measured", NS));
                XmlElement measuredBC_BC = (XmlElement)recordedData.AppendChild(doc.CreateElement("Measured", NS));

                XmlElement toneACLeft_BC = (XmlElement)measuredAC_BC.AppendChild(doc.CreateElement("Tone", NS));
                XmlElement toneACRight_BC = (XmlElement)measuredBC_BC.AppendChild(doc.CreateElement("Tone", NS));

                toneACLeft_BC.AppendChild(doc.CreateElement("Earside", NS)).InnerText = "Left";
                toneACLeft_BC.AppendChild(doc.CreateElement("THCondidtion", NS)).InnerText = "Unaided";
                toneACLeft_BC.AppendChild(doc.CreateElement("ConductionTypes", NS)).InnerText = "BC";
                toneACLeft_BC.AppendChild(doc.CreateElement("Measurementtype", NS)).InnerText = "HL";
                toneACLeft_BC.AppendChild(doc.CreateElement("SignalType", NS)).InnerText = "Tone";
                toneACLeft_BC.AppendChild(doc.CreateElement("SignalTypeMasking", NS)).InnerText = "NB";
                toneACLeft_BC.AppendChild(doc.CreateElement("PresentationType", NS)).InnerText = "Continuous";

                toneACRight_BC.AppendChild(doc.CreateElement("Earside", NS)).InnerText = "Right";
                toneACRight_BC.AppendChild(doc.CreateElement("THCondidtion", NS)).InnerText = "Unaided";
                toneACRight_BC.AppendChild(doc.CreateElement("ConductionTypes", NS)).InnerText = "BC";
                toneACRight_BC.AppendChild(doc.CreateElement("Measurementtype", NS)).InnerText = "HL";
                toneACRight_BC.AppendChild(doc.CreateElement("SignalType", NS)).InnerText = "Tone";
                toneACRight_BC.AppendChild(doc.CreateElement("SignalTypeMasking", NS)).InnerText = "NB";
                toneACRight_BC.AppendChild(doc.CreateElement("PresentationType", NS)).InnerText = "Continuous";

                XmlElement[] toneNodeList_BC = new XmlElement[] { toneACLeft_BC, toneACRight_BC };

                for (int i = 0; i < 11; i++)
                {
                    for (int j = 0; j < 2; j++)
                    {
                        byte db = dataArray[dataOffset++];
                        bool masked = false;
                        if ((db & 0x40) != 0)
                        {
                            db &= 63;
                            masked = true;
                        }
                        if (db != 60)
                        {
                            int buadsDB = db;
                            buadsDB *= 25;
                            buadsDB -= 100;
                            buadsDB /= 10;
                            toneNodeList_BC[j].AppendChild(doc.ImportNode(MakeTone(frequencies[i], buadsDB, masked), true));
                        }
                    }
                }
            }


            // Entered only after both earlier tone blocks have been consumed. The decoding is the
            // same, with Measurementtype set to UCL and ConductionTypes to AC.
            if (dataOffset < dataArray.Length)
            {   //The uncomfortable loudness level entry
                XmlElement measuredUCLLeft = (XmlElement)recordedData.AppendChild(doc.CreateElement("Measured", NS));
                XmlElement measuredUCLRight = (XmlElement)recordedData.AppendChild(doc.CreateElement("Measured", NS));

                XmlElement toneUCLLeft = (XmlElement)measuredUCLLeft.AppendChild(doc.CreateElement("Tone", NS));
                XmlElement toneUCLRight = (XmlElement)measuredUCLRight.AppendChild(doc.CreateElement("Tone", NS));

                toneUCLLeft.AppendChild(doc.CreateElement("Earside", NS)).InnerText = "Left";
                toneUCLLeft.AppendChild(doc.CreateElement("THCondidtion", NS)).InnerText = "Unaided";
                toneUCLLeft.AppendChild(doc.CreateElement("ConductionTypes", NS)).InnerText = "AC";
                toneUCLLeft.AppendChild(doc.CreateElement("Measurementtype", NS)).InnerText = "UCL";
                toneUCLLeft.AppendChild(doc.CreateElement("SignalType", NS)).InnerText = "Tone";
                toneUCLLeft.AppendChild(doc.CreateElement("SignalTypeMasking", NS)).InnerText = "NB";
                toneUCLLeft.AppendChild(doc.CreateElement("PresentationType", NS)).InnerText = "Continuous";

                toneUCLRight.AppendChild(doc.CreateElement("Earside", NS)).InnerText = "Right";
                toneUCLRight.AppendChild(doc.CreateElement("THCondidtion", NS)).InnerText = "Unaided";
                toneUCLRight.AppendChild(doc.CreateElement("ConductionTypes", NS)).InnerText = "AC";
                toneUCLRight.AppendChild(doc.CreateElement("Measurementtype", NS)).InnerText = "UCL";
                toneUCLRight.AppendChild(doc.CreateElement("SignalType", NS)).InnerText = "Tone";
                toneUCLRight.AppendChild(doc.CreateElement("SignalTypeMasking", NS)).InnerText = "NB";
                toneUCLRight.AppendChild(doc.CreateElement("PresentationType", NS)).InnerText = "Continuous";

                XmlElement[] toneNodeListUCL = new XmlElement[] { toneUCLLeft, toneUCLRight };

                for (int i = 0; i < 11; i++)
                {
                    for (int j = 0; j < 2; j++)
                    {
                        byte db = dataArray[dataOffset++];
                        bool masked = false;
                        if ((db & 0x40) != 0)
                        {
                            db &= 63;
                            masked = true;
                        }
                        if (db != 60)
                        {
                            int buadsDB = db;
                            buadsDB *= 25;
                            buadsDB -= 100;
                            buadsDB /= 10;
                            toneNodeListUCL[j].AppendChild(doc.ImportNode(MakeTone(frequencies[i], buadsDB, masked), true));
                        }
                    }
                }
            }

            // The Speech test is always added. When no speech bytes remain it holds only an empty
            // Settings element.
            XmlElement test2 = doc.CreateElement("Test", NS);
            session.AppendChild(test2);

            test2.AppendChild(doc.CreateElement("TestName", NS)).InnerText = "Speech";

            XmlElement recordedDataSpeech = (XmlElement)((XmlElement)test2.AppendChild(doc.CreateElement("Data", NS))).AppendChild(doc.CreateElement("RecordedData", NS));

            XmlElement settingsSpeech = (XmlElement)recordedDataSpeech.AppendChild(doc.CreateElement("Settings", NS));

            // The speech block is 12 entries × 2 ears × 2 bytes = 48 bytes.
            if (dataOffset < dataArray.Length)
            {   //has speech test data
                // Order matters: j = 0 fills the first Measured element, whose Speech child is
                // labelled Earside Left with SN masking; j = 1 fills the second, labelled Right
                // with NB masking.
                XmlElement speechMaskedRight = (XmlElement)recordedDataSpeech.AppendChild(doc.CreateElement("Measured", NS));
                XmlElement speechMaskedLeft = (XmlElement)recordedDataSpeech.AppendChild(doc.CreateElement("Measured", NS));

                XmlElement speechRight = (XmlElement)speechMaskedRight.AppendChild(doc.CreateElement("Speech", NS));
                XmlElement speechLeft = (XmlElement)speechMaskedLeft.AppendChild(doc.CreateElement("Speech", NS));

                speechRight.AppendChild(doc.CreateElement("Earside", NS)).InnerText = "Left";
                speechRight.AppendChild(doc.CreateElement("THCondidtion", NS)).InnerText = "Unaided";
                speechRight.AppendChild(doc.CreateElement("ConductionTypes", NS)).InnerText = "AC";
                speechRight.AppendChild(doc.CreateElement("Measurementtype", NS)).InnerText = "WR1";
                speechRight.AppendChild(doc.CreateElement("MeasurementSubtype", NS)).InnerText = "HL";
                speechRight.AppendChild(doc.CreateElement("SignalType", NS)).InnerText = "Undefined";
                speechRight.AppendChild(doc.CreateElement("SignalTypeMasking", NS)).InnerText = "SN";
                speechRight.AppendChild(doc.CreateElement("PresentationType", NS)).InnerText = "Continuous";
                speechRight.AppendChild(doc.CreateElement("TransducerType", NS)).InnerText = "Undefined";
                speechRight.AppendChild(doc.CreateElement("MaterialType1", NS)).InnerText = "Unknown";
                speechRight.AppendChild(doc.CreateElement("MaterialType2", NS)).InnerText = "Unknown";

                speechLeft.AppendChild(doc.CreateElement("Earside", NS)).InnerText = "Right";
                speechLeft.AppendChild(doc.CreateElement("THCondidtion", NS)).InnerText = "Unaided";
                speechLeft.AppendChild(doc.CreateElement("ConductionTypes", NS)).InnerText = "AC";
                speechLeft.AppendChild(doc.CreateElement("Measurementtype", NS)).InnerText = "WR1";
                speechLeft.AppendChild(doc.CreateElement("MeasurementSubtype", NS)).InnerText = "HL";
                speechLeft.AppendChild(doc.CreateElement("SignalType", NS)).InnerText = "Undefined";
                speechLeft.AppendChild(doc.CreateElement("SignalTypeMasking", NS)).InnerText = "NB";
                speechLeft.AppendChild(doc.CreateElement("PresentationType", NS)).InnerText = "Continuous";
                speechLeft.AppendChild(doc.CreateElement("TransducerType", NS)).InnerText = "Undefined";
                speechLeft.AppendChild(doc.CreateElement("MaterialType1", NS)).InnerText = "Unknown";
                speechLeft.AppendChild(doc.CreateElement("MaterialType2", NS)).InnerText = "Unknown";

                // The array order ties j to the Earside labels written above, not to the variable
                // names.
                XmlElement[] speechNodeList = new XmlElement[] { speechRight, speechLeft };

                // This loop runs 12 times while the tone blocks run 11; speech entries are not
                // tied to the frequencies table.
                for (int i = 0; i < 12; i++)
                {
                    for (int j = 0; j < 2; j++)
                    {
                        // The level byte and the score byte are both consumed before any check, so
                        // a skipped entry still advances the offset by two and keeps the later
                        // pairs aligned.
                        byte db = dataArray[dataOffset++];
                        byte shortScore = dataArray[dataOffset++];

                        bool masked = false;
                        if ((db & 0x40) != 0)
                        {
                            // Same masking rule as the tone bytes: bit 0x40 sets masked and the
                            // low six bits give the level.
                            db &= 63;
                            masked = true;
                        }
                        // Level 60 again means no reading, and the score byte of that pair is
                        // discarded.
                        if (db != 60)
                        {                             
                            int i_db = db;
                            i_db *= 25;
                            i_db -= 100;
                            i_db /= 10;
                            // A point is kept only when the score is at most 100 and the decoded
                            // level is not negative. Raw levels 0 to 3 decode to -10, -7, -5 and
                            // -2, so they are dropped; raw 4 decodes to 0 and is kept.
                            if (shortScore >= 0 && shortScore <= 100 && i_db >= 0)
                                speechNodeList[j].AppendChild(doc.ImportNode(MakeSpeech(i_db, shortScore, masked), true));
                        }

                    }
                }

            }


            // Blocks that were absent leave no Measured element, so a short record yields a
            // document with only the tests it contained.
            return doc;
        }

        /// <summary>
        /// Builds one TonePoint in a throwaway document, so the caller must import it. The decoded
        /// level always goes to IntensityUT, and to IntensityMTMasked only when masked, otherwise
        /// int.MinValue as text. IntensityMT always holds that same int.MinValue text, and StatusUT
        /// is always Heard.
        /// </summary>
        private static XmlElement MakeTone(int freq, int db, bool isMasked)
        {
            XmlDocument newdoc = new XmlDocument();
            XmlElement xelTone = newdoc.CreateElement("TonePoint", NS);
            xelTone.AppendChild(newdoc.CreateElement("Frequency", NS)).InnerText = freq.ToString();

            xelTone.AppendChild(newdoc.CreateElement("IntensityMT", NS)).InnerText = "-2147483648"; //this is for future use required by the universal audiometry protocols

            XmlNode xn_ints = xelTone.AppendChild(newdoc.CreateElement("IntensityMTMasked", NS));
            // Readers can tell masked from unmasked points by whether this element holds
            // int.MinValue.
            xn_ints.InnerText = isMasked ? db.ToString() : int.MinValue.ToString();

            xelTone.AppendChild(newdoc.CreateElement("StatusMT", NS)).InnerText = "Undefined"; //this is for future use required by the universal audiometry protocols
            xelTone.AppendChild(newdoc.CreateElement("IntensityUT", NS)).InnerText = db.ToString();
            xelTone.AppendChild(newdoc.CreateElement("StatusUT", NS)).InnerText = "Heard";
            xelTone.AppendChild(newdoc.CreateElement("Comment", NS));
            xelTone.AppendChild(newdoc.CreateElement("Transducer", NS)).InnerText = "Undefined";

            return xelTone;
        }

        /// <summary>
        /// Builds one SpeechPoint in a throwaway document for the caller to import. Intensity1
        /// always holds the decoded level, Intensity1Masked holds it only when masked and otherwise
        /// int.MinValue, and the score byte is written unchanged as Score. WordsRepeatedCorrect is
        /// always 0 and Status1 always Heard.
        /// </summary>
        private static XmlElement MakeSpeech(int intensity, int scorePercent, bool isMasked)
        {
            XmlDocument newdoc = new XmlDocument();
            XmlElement xelTone = newdoc.CreateElement("SpeechPoint", NS);
            xelTone.AppendChild(newdoc.CreateElement("Intensity1", NS)).InnerText = intensity.ToString();

            XmlNode xn_ints = xelTone.AppendChild(newdoc.CreateElement("Intensity1Masked", NS));
            xn_ints.InnerText = isMasked ? intensity.ToString() : int.MinValue.ToString();

            xelTone.AppendChild(newdoc.CreateElement("Score", NS)).InnerText = scorePercent.ToString(); 

            xelTone.AppendChild(newdoc.CreateElement("WordsRepeatedCorrect", NS)).InnerText = "0";
            xelTone.AppendChild(newdoc.CreateElement("Status1", NS)).InnerText = "Heard";
            xelTone.AppendChild(newdoc.CreateElement("Comment", NS));

            return xelTone;
        }

        /// <summary>
        /// Its 11 entries match the tone loop bound; entry i is the frequency for the i-th byte
        /// pair in every tone block, so this order must follow the byte order in the record.
        /// </summary>
        private static int[] frequencies = new int[] { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };
        /// <summary>
        /// Every element is created in this namespace, and the same string leads the schemaLocation
        /// value on the root.
        /// </summary>
        private static string NS = "uuid:ee2fbfd9-47a5-4dc8-a9eb-42d9995802ab";
    }
}
