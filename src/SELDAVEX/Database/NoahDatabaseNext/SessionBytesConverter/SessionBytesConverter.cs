/*
 * Turns a session into bytes and back with BinaryWriter and BinaryReader over UTF-8. The layout is
 * an Int32 format version, the name, the description, an Int32 test count, and then each test's
 * name, optional data, public data, settings and pathology info. Reading must follow the exact
 * order of writing. FromByteArray parses everything into locals first and only touches the
 * destination after the whole parse has succeeded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using SELDAVEX.Common.DatabaseInterface;

namespace SELDAVEX.Database.NoahDatabaseNext.SessionBytesConverter
{
    /// <summary>
    /// The program's own copy of a session, kept in the private data of its Noah actions: the
    /// session's name and description and each test's name, data, public data, settings and
    /// pathology info.
    /// </summary>
    public static class SessionBytesConverter
    {
        /// <summary>
        /// Written as the first Int32 and compared on reading; data carrying any other number is
        /// refused, so a layout change needs a new number.
        /// </summary>
        private const int FormatVersion = 1;

        public static byte[] ToByteArray(ISession session)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream, Encoding.UTF8))
            {
                writer.Write(FormatVersion);
                WriteText(writer, session.Name);
                WriteText(writer, session.Description);

                // Materialised once, so the count written matches the tests that follow even if
                // enumerating Tests twice could differ.
                List<ITest> tests = session.Tests.ToList();
                writer.Write(tests.Count);
                foreach (ITest test in tests)
                {
                    WriteText(writer, test.Name);
                    // The flag keeps null apart from empty: null writes only false, while an empty
                    // array writes true and a length of 0, and is read back as an empty array
                    // rather than null.
                    writer.Write(test.Data != null);
                    if (test.Data != null)
                    {
                        writer.Write(test.Data.Length);
                        writer.Write(test.Data);
                    }
                    WriteText(writer, test.PublicData);
                    WriteText(writer, test.Settings);
                    WriteText(writer, test.PathologyInfo);
                }

                // Flushes the writer's buffer into the stream before ToArray copies it out.
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Fills the session and adds its tests. False, leaving the session as it was, for no data or
        /// data that is not a session copy of this format.
        /// </summary>
        public static bool FromByteArray(byte[] data, ISession destination)
        {
            // An empty array gets past this check but fails at the first ReadInt32 with an
            // EndOfStreamException, which is an IOException, so it also returns false.
            if (data == null)
            {
                return false;
            }

            string name;
            string description;
            var tests = new List<(string Name, byte[] Data, string PublicData, string Settings, string PathologyInfo)>();
            // Any failure below leaves destination untouched. IOException covers running out of
            // bytes. ArgumentException covers a negative data length. FormatException covers a bad
            // string length prefix. Other exceptions propagate.
            try
            {
                // Bytes left over after the last test are not checked.
                using (var reader = new BinaryReader(new MemoryStream(data), Encoding.UTF8))
                {
                    // For example, data whose first four bytes give 2 returns false before
                    // anything else is read.
                    if (reader.ReadInt32() != FormatVersion)
                    {
                        return false;
                    }

                    name = ReadText(reader);
                    description = ReadText(reader);
                    // A negative count skips the loop and yields a session with no tests.
                    int count = reader.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        string testName = ReadText(reader);
                        // A negative length makes ReadBytes throw ArgumentOutOfRangeException,
                        // giving false. A length past the end returns fewer bytes, and the next
                        // ReadText then throws EndOfStreamException.
                        byte[] testData = reader.ReadBoolean() ? reader.ReadBytes(reader.ReadInt32()) : null;
                        // Tuple elements are evaluated left to right, so the three ReadText calls
                        // read public data, settings and pathology info in the order they were
                        // written.
                        tests.Add((testName, testData, ReadText(reader), ReadText(reader), ReadText(reader)));
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is ArgumentException || e is FormatException)
            {
                return false;
            }

            destination.Name = name;
            destination.Description = description;
            foreach (var stored in tests)
            {
                // Each stored test becomes a new ITest from destination.GetInstance, in stored
                // order.
                ITest test = destination.GetInstance<ITest>();
                test.Name = stored.Name;
                test.Data = stored.Data;
                test.PublicData = stored.PublicData;
                test.Settings = stored.Settings;
                test.PathologyInfo = stored.PathologyInfo;
            }

            return true;
        }

        private static void WriteText(BinaryWriter writer, string text)
        {
            // A null string is written as a single false; an empty string is written as true
            // followed by a zero length.
            writer.Write(text != null);
            if (text != null)
            {
                // BinaryWriter writes a 7-bit encoded byte length and then the UTF-8 bytes, so
                // "AB" becomes true, 2, 'A', 'B'.
                writer.Write(text);
            }
        }

        private static string ReadText(BinaryReader reader)
        {
            return reader.ReadBoolean() ? reader.ReadString() : null;
        }
    }
}
