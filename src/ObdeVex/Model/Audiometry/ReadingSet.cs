/*
 * Groups the readings for one ear, conduction type and aided state, plus an optional
 * syllabication, as an immutable data-contract object.
 */
namespace ObdeVex.Model.Audiometry
{
    using ObdeVex.Domain;
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    [Serializable]
    [DataContract(Name = "ReadingSet", Namespace = "https://www.bralera.com/")]
    public class ReadingSet : IExtensibleDataObject
    {
        [DataMember]
        [JsonConverter(typeof(StringEnumConverter))]
        public readonly AidedType AidedType;

        /// <summary>
        /// Excluded from JSON by this attribute, though it stays in the XML.
        /// </summary>
        [DataMember]
        [JsonIgnore]
        public readonly ConductionType ConductionType;
        [DataMember]

        [JsonConverter(typeof(StringEnumConverter))]
        public readonly Ear Ear;

        /// <summary>
        /// Can be null, because the constructor's readings argument defaults to null.
        /// </summary>
        [DataMember]
        public readonly IEnumerable<Reading> Readings;

        /// <summary>
        /// Omitted from JSON when null and written as an enum name otherwise.
        /// </summary>
        [DataMember]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public readonly Syllabication? Syllabication;

        /// <summary>
        /// Aided state defaults to Unaided and syllabication to null.
        /// </summary>
        public ReadingSet(Ear ear, ConductionType conductionType, AidedType aidedType = AidedType.Unaided, IEnumerable<Reading> readings = null, Syllabication? syllabication = null)
        {
            this.ConductionType = conductionType;
            this.Ear = ear;
            this.AidedType = aidedType;
            this.Readings = readings;
            this.Syllabication = syllabication;
        }

        public ExtensionDataObject ExtensionData { get; set; }
    }
}
