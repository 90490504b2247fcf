using System;
using System.Linq;

namespace ObdeVex.Model.TestDataParser
{
    /// <summary>
    /// This class tracks implementing classes of the <see cref="IAmpliTestParser"/> interface,
    /// and simulates a single implementation for outside callers. It 'distributes' actions to 
    /// the internal parser implementations as needed.
    /// </summary>
    public class AmpliTestLoader
    {
        /// <summary>
        /// Parsers are tried in array order, and the first one that matches wins for every
        /// operation.
        /// </summary>
        private readonly System.Collections.Generic.IEnumerable<IAmpliTestParser> parsers;

        public AmpliTestLoader(IAmpliTestParser[] parsers)
        {
            this.parsers = parsers;
        }

        /// <summary>
        /// Determines whether the specified set of record data is a test of the specified 
        /// type.
        /// </summary>
        /// <typeparam name="T">The type to check.</typeparam>
        /// <param name="data">The record data to check.</param>
        /// <returns><c>true</c> iff the specified is of the expected test type.</returns>
        public bool IsTestOfSpecificType<T>(byte[] data)
        {
            T test;
            return TryLoadTest<T>(data, out test);
        }

        /// <summary>
        /// Turn the test into a <see cref="Byte"/>[] containing the test data for the 
        /// AMPLIVI database.
        /// </summary>
        /// <param name="test">The test.</param>
        /// <returns>An array of binary data containing the serialised test when successful
        /// and null when it fails to serialise.</returns>
        public byte[] ToByteArray(object test)
        {
            // Returns null when no parser accepts the test, so callers must check for null.
            foreach (IAmpliTestParser parser in this.parsers)
            {
                if (parser.CanSerialize(test)) return parser.Serialize(test);
            }

            // can't serialise test
            return null;
        }

        /// <summary>
        /// Returns the date of the test as found in the test record.
        /// </summary>
        /// <param name="testRecordData">The test record data.</param>
        /// <param name="testDate">A <see cref="DateTime"/> object that is only 
        /// valid if the method returns <c>true</c>.</param>
        /// <returns><c>true</c> if the specified preamble data was recognised by one of 
        /// the target parsers; otherwise <c>false</c>.</returns>
        public bool TryGetTestDate(byte[] testRecordData, ref DateTime testDate)
        {
            foreach (IAmpliTestParser parser in this.parsers)
            {
                // The first parser that recognises the record sets testDate. A parser that fails
                // may still have written to it through ref.
                if (parser.TryGetTestDate(testRecordData, ref testDate)) return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the source type of the test as found in the test record.
        /// </summary>
        /// <param name="testRecordData">The test record data.</param>
        /// <param name="testSourceType">A <see cref="TestSourceType"/> value that is only 
        /// valid if the method returns <c>true</c>.</param>
        /// <returns><c>true</c> if the specified preamble data was recognised by one of 
        /// the target parsers; otherwise <c>false</c>.</returns>
        public bool TryGetTestSourceType(byte[] testRecordData, ref TestSourceType testSourceType)
        {
            foreach (IAmpliTestParser parser in this.parsers)
            {
                if (parser.TryGetTestSourceType(testRecordData, ref testSourceType)) return true;
            }
            return false;
        }

        /// <summary>
        /// Trues to the get the type of the test contained in the specified data package.
        /// </summary>
        /// <param name="data">The data to interpret.</param>
        /// <param name="testType">Type of the test.</param>
        /// <returns><c>true</c> if data was recognized as valid test; otherwise <c>false</c>.
        /// </returns>
        public bool TryGetTestType(byte[] data, out TestType testType)
        {
            foreach (IAmpliTestParser parser in this.parsers)
            {
                // Only CanParse decides here; TryParse is not tried, so the result can say yes
                // where TryLoadTest<T> fails for the same data.
                if (parser.CanParse(data))
                {
                    testType = parser.TestType;
                    return true;
                }
            }
            testType = TestType.Unknown;
            return false;
        }

        /// <summary>
        /// Returns the version of the test by interpreting <paramref 
        /// name="testRecordData"/>.
        /// </summary>
        /// <param name="testRecordData">The test record data.</param>
        /// <param name="version">A <see cref="Version"/> object that is only valid if the 
        /// method returns <c>true</c>./></param>
        /// <returns><c>true</c> if the specified preamble data was recognised by one of 
        /// the target parsers; otherwise <c>false</c>.</returns>
        public bool TryGetTestVersion(byte[] testRecordData, ref Version version)
        {
            foreach (IAmpliTestParser parser in this.parsers)
            {
                if (parser.TryGetTestVersion(testRecordData, ref version)) return true;
            }
            return false;
        }

        /// <summary>
        /// Tries to get the specified test of a given type from its PackedRecord data
        /// representation.
        /// </summary>
        /// <typeparam name="T">The target test type.</typeparam>
        /// <param name="data">The data to interpret.</param>
        /// <param name="test">The test.</param>
        /// <returns><c>true</c> if the specified data was recognised and interpretable as 
        /// the target test; otherwise <c>false</c>.</returns>
        public bool TryLoadTest<T>(byte[] data, out T test)
        {
            // look through each target parser and try to parse record data
            foreach (IAmpliTestParser parser in this.parsers)
            {
                // If a parser can parse the data but TryParse fails, the search goes on to the
                // next parser instead of stopping.
                if (parser.CanParse(data) && parser.TryParse(data, out test)) return true;
            }
            test = default(T);
            return false;
        }
    }
}
