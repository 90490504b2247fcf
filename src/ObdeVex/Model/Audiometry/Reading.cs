/*
 * Abstract base for one audiogram reading. Its KnownType and XmlInclude attributes let serializers
 * write and read mixed lists of tone and speech readings.
 */
namespace ObdeVex.Model.Audiometry
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [Serializable]
    [XmlInclude(typeof(ToneReading))]
    [XmlInclude(typeof(SpeechReading))]
    [KnownType(typeof(ToneReading))]
    [KnownType(typeof(SpeechReading))]
    [DataContract(Name = "Reading", Namespace = "https://www.bralera.com/")]
    public abstract class Reading : IExtensibleDataObject
    {
        /// <summary>
        /// In JSON this field is written under the name ReadingType, as the enum name rather than
        /// its number.
        /// </summary>
        [DataMember]
        [JsonProperty(PropertyName = "ReadingType")]
        [JsonConverter(typeof(StringEnumConverter))]

        public readonly ToneSpeechReadingType ToneSpeechReadingType;

        public Reading(ToneSpeechReadingType toneSpeechReadingType)
        {
            this.ToneSpeechReadingType = toneSpeechReadingType;
        }

        public ExtensionDataObject ExtensionData { get; set; }
    }
}
