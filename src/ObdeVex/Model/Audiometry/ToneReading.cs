/*
 * A tone reading at one frequency, with an optional level in dB, a masking flag, optional turning
 * points and a masking rule; the reading type goes to the Reading base. The fields are readonly
 * and set only in the constructor, and DataContract and Json.NET attributes both mark them for
 * serialization.
 */
using ObdeVex.Model.Audiometry.Factories;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ObdeVex.Model.Audiometry
{
    [Serializable, DataContract(Name = "ToneReading", Namespace = "https://www.hearing-devices.example/")]
    public class ToneReading : Reading
    {
        /// <summary>
        /// A null Db is left out of the JSON output rather than written as null.
        /// </summary>
        [DataMember, JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public readonly double? Db;

        [DataMember]
        public readonly uint Frequency;

        [DataMember]
        public readonly bool Masked;

        [DataMember, JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public readonly IEnumerable<double> TurningPoints;

        /// <summary>
        /// Written to JSON as the enum member's name instead of its number.
        /// </summary>
        [DataMember, JsonConverter(typeof(StringEnumConverter))]
        public readonly BsaMaskingRuleType BsaMaskingRuleType;

        public ToneReading(ToneSpeechReadingType toneSpeechReadingType,
                            double? db,
                            uint frequency,
                            bool masked,
                            IEnumerable<double> turningPoints = null,
                            BsaMaskingRuleType bsaMaskingRuleType = BsaMaskingRuleType.Regular) : base(toneSpeechReadingType)
        {
            this.Db = db;
            this.Frequency = frequency;
            this.Masked = masked;
            this.TurningPoints = turningPoints;
            this.BsaMaskingRuleType = bsaMaskingRuleType;
        }
    }
}
