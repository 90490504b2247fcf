/*
 * Checks how AmpliTestLoader chooses among several IAmpliTestParser instances. The loader gets two
 * parsers that recognise the same "aud:" prefix, and the first is broken: it recognises records
 * but refuses to serialise or parse them. The test expects serialising and loading to move on to
 * the first parser that can do the work. The test type, however, comes from the first parser that
 * recognises the data. TaggedParser is a minimal text format that exists only to drive this
 * choice.
 */
using System;
using System.Text;
using ObdeVex.Model;
using ObdeVex.Model.TestDataParser;
using Xunit;

namespace ObdeVex.Tests
{
    public class Part007TestLoaderTests
    {
        /// <summary>
        /// A record format "tag:text" for strings. A broken parser recognises its tag but cannot
        /// read the record.
        /// </summary>
        private class TaggedParser : IAmpliTestParser
        {
            private readonly string tag;
            private readonly bool broken;

            public TaggedParser(string tag, TestType testType, bool broken = false)
            {
                // The colon is added once here, so that CanParse, Serialize and TryParse all work
                // on the full "tag:" prefix.
                this.tag = tag + ":";
                this.broken = broken;
                TestType = testType;
            }

            public TestType TestType { get; }

            public bool CanParse(byte[] data) => Encoding.UTF8.GetString(data).StartsWith(tag);

            /// <summary>
            /// A broken parser refuses every object, so ToByteArray has to move on to the next
            /// parser in the list.
            /// </summary>
            public bool CanSerialize(object test) => !broken && test is string;

            public byte[] Serialize(object test) => Encoding.UTF8.GetBytes(tag + test);

            /// <summary>
            /// This record format carries no date, source type or version, so these three methods
            /// always report failure.
            /// </summary>
            public bool TryGetTestDate(byte[] testRecordData, ref DateTime testDate) => false;

            public bool TryGetTestSourceType(byte[] data, ref TestSourceType testSourceType) => false;

            public bool TryGetTestVersion(byte[] data, ref Version version) => false;

            public bool TryParse<T>(byte[] data, out T test)
            {
                test = default(T);
                // Only string results are produced, so any other T, such as int, fails; the
                // IsTestOfSpecificType<int> check depends on this.
                if (broken || typeof(T) != typeof(string))
                {
                    return false;
                }
                // For "aud:left 20 dB", dropping the four characters of "aud:" leaves "left 20
                // dB".
                test = (T)(object)Encoding.UTF8.GetString(data).Substring(tag.Length);
                return true;
            }
        }

        [Fact]
        public void TheFirstParserThatCanDoTheWorkDoesIt()
        {
            AmpliTestLoader loader = new AmpliTestLoader(new IAmpliTestParser[]
            {
                new TaggedParser("aud", TestType.Audiometry, broken: true),
                new TaggedParser("aud", TestType.Tympanometry),
            });

            byte[] record = loader.ToByteArray("left 20 dB");
            Assert.Equal("aud:left 20 dB", Encoding.UTF8.GetString(record));

            // The broken parser recognises the record first, so it names the type, but loading
            // goes on to the parser that can read it.
            Assert.True(loader.TryGetTestType(record, out TestType type));
            Assert.Equal(TestType.Audiometry, type);
            Assert.True(loader.TryLoadTest(record, out string test));
            Assert.Equal("left 20 dB", test);
            Assert.False(loader.IsTestOfSpecificType<int>(record));

            byte[] unknown = Encoding.UTF8.GetBytes("tym:x");
            // No parser can serialise an int, so ToByteArray returns null. "tym:x" matches neither
            // parser, so the type comes back as TestType.Unknown and loading fails.
            Assert.Null(loader.ToByteArray(42));
            Assert.False(loader.TryGetTestType(unknown, out type));
            Assert.Equal(TestType.Unknown, type);
            Assert.False(loader.TryLoadTest(unknown, out test));
        }
    }
}
