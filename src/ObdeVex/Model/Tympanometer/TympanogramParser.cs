/*
 * Converts tympanometry test records between TympFile objects and XML bytes with one
 * DataContractSerializer held for the parser's lifetime. Reading and writing share that
 * serializer, so Serialize output can be read back by CanParse and TryParse. CanParse and the
 * generic TryParse run the same deserialization and turn any thrown exception into a console log
 * and a false result. The TryGet helpers each call TryParse with TympFile and copy one value out
 * through their ref argument only on success, leaving it unchanged otherwise.
 */
using System;
using ObdeVex.Modules.Tympanometer.Model;

namespace ObdeVex.Model.Tympanometer
{
    public class TympanogramParser : TestDataParser.IAmpliTestParser
    {
        private System.Runtime.Serialization.DataContractSerializer dataContractSerializer = new System.Runtime.Serialization.DataContractSerializer(typeof(TympFile));
        /// <summary>
        /// Reading yields TympFile; assigning any value throws NotSupportedException.
        /// </summary>
        public Type ParsedTestType { get => typeof(TympFile); set => throw new NotSupportedException(); }

        public TestType TestType => TestType.Tympanometry;

        // ------------------------------------------------------------------------------------
        public bool CanParse(byte[] data)
        {
            if (data == null)
                return false;

            TympFile test;
            try
            {
                // A fresh reader with default quotas is built over the whole array on each call;
                // malformed or over-quota XML throws and is reported as false below.
                using (var reader = System.Xml.XmlDictionaryReader.CreateTextReader(data, new System.Xml.XmlDictionaryReaderQuotas()))
                {
                    test = (TympFile)dataContractSerializer.ReadObject(reader);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return false;
            }

            return test != null;
        }

        // ------------------------------------------------------------------------------------
        public bool CanSerialize(object test)
        {
            // Both an exact TympFile instance and derived types pass this check.
            return test != null && ParsedTestType.IsAssignableFrom(test.GetType());
        }

        // ------------------------------------------------------------------------------------
        // Serializes a Tympanographic Studies Data object
        public byte[] Serialize(object test)
        {
            if (test == null)
                return null;

            // Objects of any other type, including those CanSerialize rejects, come back as null
            // rather than throwing.
            if (test is TympFile)
            {
                using (var memoryStream = new System.IO.MemoryStream())
                {
                    dataContractSerializer.WriteObject(memoryStream, test);
                    // ToArray copies the written XML out before the using block disposes the
                    // stream.
                    return memoryStream.ToArray();
                }
            }
            return null;
        }


        // ------------------------------------------------------------------------------------
        public bool TryGetTestDate(byte[] testRecordData, ref DateTime testDate)
        {
            if (!TryParse(testRecordData, out TympFile test))
                return false;

            testDate = test.m_readingTaken;
            return true;
        }

        // ------------------------------------------------------------------------------------
        public bool TryGetTestSourceType(byte[] data, ref TestSourceType testSourceType)
        {
            if (!TryParse(data, out TympFile test))
                return false;

            // The value is fixed; the parsed record is only checked for being readable, not
            // inspected.
            testSourceType = TestSourceType.Download;
            return true;
        }

        // ------------------------------------------------------------------------------------
        public bool TryGetTestVersion(byte[] data, ref Version version)
        {
            if (TryParse(data, out TympFile test))
            {
                version = test.version;
                return true;
            }
            return false;
        }

        // ------------------------------------------------------------------------------------
        public bool TryParse<T>(byte[] data, out T test)
        {
            test = default;

            if (data == null)
                return false;

            try
            {
                using (var reader = System.Xml.XmlDictionaryReader.CreateTextReader(data, new System.Xml.XmlDictionaryReaderQuotas()))
                {
                    // If the deserialized TympFile cannot be cast to T, the cast throws and is
                    // caught, so the method returns false with test still at its default.
                    test = (T)dataContractSerializer.ReadObject(reader);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return false;
            }

            return test != null;
        }
    }
}
