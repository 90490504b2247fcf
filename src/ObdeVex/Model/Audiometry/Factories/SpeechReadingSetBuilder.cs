/*
 * Builds a speech ReadingSet for one ear and conduction type, both fixed at construction.
 * HavingReading creates a SpeechReadingBuilder for each reading, lets the optional callback adjust
 * it, builds it at once and appends it, so readings keep the call order. Build passes the
 * collected readings, aided type and optional syllabication to the ReadingSet constructor. Because
 * every reading here is a SpeechReading, IsSpeechSet and the JSON Domain property treat a
 * non-empty result as speech.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ObdeVex.Domain;

namespace ObdeVex.Model.Audiometry.Factories
{
    public class SpeechReadingSetBuilder : ISpeechReadingSetBuilder
    {
        private readonly ConductionType conductionType;
        private readonly Ear ear;
        /// <summary>
        /// Build passes this list itself, and it grows with each HavingReading call.
        /// </summary>
        private List<SpeechReading> readings = new List<SpeechReading>();
        /// <summary>
        /// Left at the enum's default value unless WithAided is called.
        /// </summary>
        private AidedType aidedType;
        private ExtensionDataObject extensionData;
        /// <summary>
        /// Null unless WithSyllabication is called; unlike ToneReadingSetBuilder, which always
        /// passes null, this builder forwards the value.
        /// </summary>
        private Syllabication? syllabication;

        public SpeechReadingSetBuilder(Ear ear, ConductionType conductionType)
        {
            this.ear = ear;
            this.conductionType = conductionType;
        }

        public ReadingSet Build() => new ReadingSet(ear, conductionType, aidedType, readings, syllabication)
        {
            ExtensionData = extensionData
        };

        /// <summary>
        /// A null configure callback skips adjustment, leaving masking off and extension data null.
        /// </summary>
        public SpeechReadingSetBuilder HavingReading(ToneSpeechReadingType readingType, int intensity,
            int scorePercent, Action<ISpeechReadingBuilder> configure = null)
        {
            var builder = new SpeechReadingBuilder(readingType, intensity, scorePercent);

            if (configure != null)
            {
                configure(builder);
            }

            readings.Add(builder.Build());
            return this;
        }

        /// <summary>
        /// Explicit interface members forward to the public ones, so interface callers fill the
        /// same fields.
        /// </summary>
        ISpeechReadingSetBuilder ISpeechReadingSetBuilder.HavingReading(ToneSpeechReadingType readingType,
            int intensity, int scorePercent, Action<ISpeechReadingBuilder> configure) =>
            HavingReading(readingType, intensity, scorePercent, configure);

        public SpeechReadingSetBuilder WithExtensionData(ExtensionDataObject extensionData)
        {
            this.extensionData = extensionData;
            return this;
        }

        ISpeechReadingSetBuilder ISpeechReadingSetBuilder.WithExtensionData(ExtensionDataObject extensionData) =>
            WithExtensionData(extensionData);

        public SpeechReadingSetBuilder WithAided(AidedType aidedType)
        {
            this.aidedType = aidedType;
            return this;
        }

        ISpeechReadingSetBuilder ISpeechReadingSetBuilder.WithAided(AidedType aidedType) => WithAided(aidedType);

        public SpeechReadingSetBuilder WithSyllabication(Syllabication? syllabication)
        {
            this.syllabication = syllabication;
            return this;
        }

        ISpeechReadingSetBuilder ISpeechReadingSetBuilder.WithSyllabication(Syllabication? syllabication) =>
            WithSyllabication(syllabication);
    }
}
