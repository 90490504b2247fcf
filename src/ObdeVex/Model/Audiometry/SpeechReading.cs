/*
 * Speech reading that pairs a presentation intensity with a percent score and a masking flag.
 */
namespace ObdeVex.Model.Audiometry
{
    using ObdeVex.I18nResources;
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract(Name = "SpeechReading", Namespace = "https://www.bralera.com/")]
    public class SpeechReading : Reading
    {
        [DataMember]
        public readonly int Intensity;

        [DataMember]
        public readonly bool Masked;

        [DataMember]
        public readonly int ScorePercent;

        /// <summary>
        /// Argument order is intensity, score, masked, then type, which differs from the field
        /// order.
        /// </summary>
        public SpeechReading(int intensity, int scorePercent, bool masked, ToneSpeechReadingType toneSpeechReadingType) : base(toneSpeechReadingType)
        {
            this.Intensity = intensity;
            this.ScorePercent = scorePercent;
            this.Masked = masked;
        }
    }
}
