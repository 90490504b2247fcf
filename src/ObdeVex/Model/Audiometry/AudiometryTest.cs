/*
 * Immutable record of one audiometry session. DataContractSerializer (through AudiogramParser) and
 * Newtonsoft.Json serialize it under different rules. Examiner, TestSourceType and TestType appear
 * only in the XML, and Source, having no DataMember, appears only in the JSON. DeviceSettings and
 * AverageNoise are omitted from JSON when null.
 */
namespace ObdeVex.Model.Audiometry
{
    using ObdeVex.I18nResources;
    using ObdeVex.Model.Audiometry.JsonSerialization;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [Serializable]
    [DataContract(Name = "AudiometryTest", Namespace = "https://www.bralera.com/")]
    public class AudiometryTest : IExtensibleDataObject
    {
        [DataMember]
        public readonly DateTime DateOfTest;

        [DataMember]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public readonly DeviceSettings DeviceSettings;

        [DataMember]
        [JsonIgnore]
        public readonly string Examiner;

        public readonly TestDevice Source;

        [DataMember]
        [JsonIgnore]
        public readonly TestSourceType TestSourceType;

        [DataMember]
        [JsonIgnore]
        public readonly AudiogramTestType TestType;

        /// <summary>
        /// In JSON each set goes through ReadingSetJsonConverter.
        /// </summary>
        [DataMember]
        [JsonProperty(ItemConverterType = typeof(ReadingSetJsonConverter))]
        public readonly System.Collections.Generic.IEnumerable<ReadingSet> ReadingSets;

        [DataMember]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public readonly double? AverageNoise;

        [DataMember]
        public readonly Version Version;

        public AudiometryTest(DateTime dateOfTest, DeviceSettings deviceSettings, string examiner, TestSourceType testSourceType, AudiogramTestType testType, System.Collections.Generic.IEnumerable<ReadingSet> readingSets, double? averageNoise)
        {
            this.DateOfTest = dateOfTest;
            this.DeviceSettings = deviceSettings;
            this.Examiner = examiner;
            this.TestSourceType = testSourceType;
            this.TestType = testType;
            this.ReadingSets = readingSets;
            this.AverageNoise = averageNoise;
            // Taken from the running assembly at construction. DataContractSerializer does not run
            // constructors, so a deserialized test keeps the version stored in its XML.
            Version = Assembly.GetExecutingAssembly().GetName().Version;
        }

        /// <summary>
        /// Holds unknown XML members so they survive a read-then-write round trip.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
