/*
 * Builds one SpeechReading: reading type, intensity and score percent are fixed by the
 * constructor, while masking and extension data are optional and default to false and null.
 */
using System.Runtime.Serialization;

namespace ObdeVex.Model.Audiometry.Factories
{
    public class SpeechReadingBuilder : ISpeechReadingBuilder
    {
        private readonly int intensity;
        private readonly ToneSpeechReadingType readingType;
        private readonly int scorePercent;
        private ExtensionDataObject extensionData;
        private bool masked;

        public SpeechReadingBuilder(ToneSpeechReadingType readingType, int intensity, int scorePercent)
        {
            this.readingType = readingType;
            this.intensity = intensity;
            this.scorePercent = scorePercent;
        }

        public SpeechReading Build() => new SpeechReading(intensity, scorePercent, masked, readingType)
        {
            ExtensionData = extensionData
        };

        public SpeechReadingBuilder WithExtensionData(ExtensionDataObject extensionData)
        {
            this.extensionData = extensionData;
            return this;
        }

        /// <summary>
        /// Explicit interface members forward to the public methods. Callers holding either the
        /// concrete type or ISpeechReadingBuilder set the same fields and keep chaining with their
        /// own return type.
        /// </summary>
        ISpeechReadingBuilder ISpeechReadingBuilder.WithExtensionData(ExtensionDataObject extensionData) =>
            WithExtensionData(extensionData);

        public SpeechReadingBuilder WithMasking(bool masked)
        {
            this.masked = masked;
            return this;
        }

        ISpeechReadingBuilder ISpeechReadingBuilder.WithMasking(bool masked) => WithMasking(masked);
    }
}
