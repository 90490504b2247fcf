/*
 * Converts AudiometryTest objects to and from XML text bytes with one shared
 * DataContractSerializer. CanParse checks input by deserializing it once. TryParse calls CanParse
 * and then deserializes again, and each TryGet method runs TryParse to pull out one field, so
 * every query parses the bytes twice. Parse failures are written to the console and reported as
 * false rather than thrown.
 */
namespace ObdeVex.Model.Audiometry
{
    using System;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Xml;
    using ObdeVex.I18nResources;
    using ObdeVex.Model.TestDataParser;
    using ObdeVex.Model.Audiometry;

    /// <summary>IMPURE.</summary> 
    public class AudiogramParser : IAmpliTestParser
    {
        #region Private Fields

        /// <summary>
        /// Shared by CanParse, TryParse and Serialize; the root contract stays AudiometryTest
        /// whatever T is passed to TryParse.
        /// </summary>
        private readonly DataContractSerializer dataContractSerializer = new DataContractSerializer(typeof(AudiometryTest));

        #endregion Private Fields

        #region Public Properties

        public Type ParsedTestType
        {
            get => typeof(AudiometryTest);

            // The type is fixed; assigning it throws NotSupportedException.
            set => throw new NotSupportedException();
        }

        public TestType TestType => TestType.Audiometry;

        #endregion Public Properties

        #region Public Methods

        public bool CanParse(byte[] data)
        {
            if (data == null)
            {
                return false;
            }

            object obj;
            try
            {
                using var reader = XmlDictionaryReader.CreateTextReader(data, new XmlDictionaryReaderQuotas());
                // Passing false skips the root-element name check, so only the content has to
                // match the AudiometryTest contract.
                obj = (AudiometryTest)this.dataContractSerializer.ReadObject(reader, false);
            }
            catch (Exception se)
            {
                Console.WriteLine(se);
                return false;
            }

            // A null result fails this check, so CanParse returns false for it.
            return this.ParsedTestType.IsInstanceOfType(obj);
        }

        /// <summary>
        /// Exact type match, so subclasses are refused; a null argument throws.
        /// </summary>
        public bool CanSerialize(object test) => test.GetType() == this.ParsedTestType;

        public byte[] Serialize(object test)
        {
            // A null test gives a null array, not an empty one.
            if (test == null)
                return null;

            using var memory = new MemoryStream();
            {
                this.dataContractSerializer.WriteObject(memory, test);
                return memory.ToArray();
            }
        }

        public bool TryGetTestDate(byte[] testRecordData, ref DateTime testDate)
        {
            if (this.TryParse(testRecordData, out AudiometryTest audiometryTest))
            {
                testDate = audiometryTest.DateOfTest;
                return true;
            }

            return false;
        }

        public bool TryGetTestSourceType(byte[] data, ref TestSourceType testSourceType)
        {
            if (this.TryParse(data, out AudiometryTest test))
            {
                testSourceType = test.TestSourceType;
                return true;
            }

            return false;
        }

        public bool TryGetTestVersion(byte[] data, ref Version version)
        {
            if (this.TryParse(data, out AudiometryTest test))
            {
                version = test.Version;
                return true;
            }

            return false;
        }

        public bool TryParse<T>(byte[] data, out T test)
        {
            test = default;
            if (!this.CanParse(data))
            {
                return false;
            }

            try
            {
                object data2;
                {
                    using var reader = XmlDictionaryReader.CreateTextReader(data, new XmlDictionaryReaderQuotas());
                    // If T is not compatible with AudiometryTest, the cast throws
                    // InvalidCastException and the catch turns it into false.
                    data2 = (T)this.dataContractSerializer.ReadObject(reader, false);
                }

                if (data2 is T t)
                {
                    test = t;
                    return true;
                }
            }
            catch (Exception sx)
            {
                Console.WriteLine(sx);
                return false;
            }

            return false;
        }

        #endregion Public Methods
    }
}
