/*
 * Parses one comma-separated device line and exposes its hearing thresholds as an audiometry test.
 * The constructor trims the text and splits it with a quote-aware parser. It then checks the last
 * field against a CRC-32 of everything before the final comma, throwing CA850CRCException on a
 * mismatch. Test reads eight left-ear values from fields 23 to 30 and eight right-ear values from
 * fields 31 to 38.
 */
namespace ObdeVex.Model.Audiometry.Interfacing
{
    using ObdeVex.Model.Audiometry.Factories;
    using Microsoft.VisualBasic.FileIO;
    using System;
    using System.IO;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Represents a CA850 data record
    /// </summary>
    /// <remarks>
    /// Attempts to parse the given record and use it to build an audiometry test
    /// </remarks>
    public class CA850Record
    {
        public readonly string str;
        public string[] fields;

        public CA850Record(string str)
        {
            this.str = str.Trim();

            var parser = new TextFieldParser(new StringReader(this.str));
            parser.HasFieldsEnclosedInQuotes = true;
            parser.TextFieldType = FieldType.Delimited;
            parser.SetDelimiters(",");
            // fields must be filled before CheckCRC, which reads the received CRC from its last
            // element.
            fields = parser.ReadFields();

            CheckCRC(this.str);
        }

        private void CheckCRC(string data)
        {
            // The CRC covers the text up to the last comma, so for A,B,123 it is computed over A,B
            // and compared with 123.
            string str = data.Substring(0, data.LastIndexOf(','));
            Crc32 crc32 = new Crc32();
            byte[] hash = crc32.ComputeHash(Encoding.ASCII.GetBytes(str));
            uint crcReceived = uint.Parse(fields.Last()!);

            // On a little-endian machine, reversing the hash bytes makes its first byte the most
            // significant byte of the uint.
            var receivedBytes = Enumerable.Reverse(hash).ToArray();
            uint crcHash = BitConverter.ToUInt32(receivedBytes, 0);

            if (crcReceived != crcHash)
            {
                throw new CA850CRCException();
            }
        }

        public AudiometryTest Test
        {
            get
            {
                AudiometryTestBuilder atb = new AudiometryTestBuilder();

                int idx_left = 23;
                int idx_right = 31;
                uint[] frq = new uint[] { 500, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };

                var rsleft = new ToneReadingSetBuilder(Domain.Ear.Left, ConductionType.Air, AidedType.Unaided);
                var rsright = new ToneReadingSetBuilder(Domain.Ear.Right, ConductionType.Air, AidedType.Unaided);

                foreach (var f in frq)
                {
                    // Missing or empty fields add no reading, but the index still advances so each
                    // later field stays matched to its frequency.
                    if (idx_left < fields.Length && fields[idx_left] != String.Empty)
                    {
                        rsleft.HavingReading(ToneSpeechReadingType.AC, f, b => b.WithDecibels(double.Parse(fields[idx_left])));
                    }

                    idx_left++;
                };

                foreach (var f in frq)
                {
                    if (idx_right < fields.Length && fields[idx_right] != String.Empty)
                    {
                        rsright.HavingReading(ToneSpeechReadingType.AC, f, b => b.WithDecibels(double.Parse(fields[idx_right])));
                    }

                    idx_right++;
                }

                atb.HavingReadingSet(rsleft.Build());
                atb.HavingReadingSet(rsright.Build());

                var x = atb.Build();

                return x;
            }
        }
    }
}
