/*
 * Builds a tone ReadingSet for one ear and conduction type. Each HavingReading call creates a
 * ToneReadingBuilder through Create, runs the optional callback on it, builds it and appends the
 * result, so readings keep the call order. Build passes the collected list along with the aided
 * type and always passes null for syllabication.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ObdeVex.Domain;

namespace ObdeVex.Model.Audiometry.Factories
{
    public class ToneReadingSetBuilder : IToneReadingSetBuilder
    {
        private AidedType aidedType;
        private readonly ConductionType conductionType;
        private readonly Ear ear;
        private ExtensionDataObject extensionData;
        /// <summary>
        /// Build passes this list itself. The builder accepts two readings at the same frequency,
        /// but GetFrequencyToLevelMap then throws ArgumentException for the finished set.
        /// </summary>
        internal List<ToneReading> Readings = new List<ToneReading>();

        /// <summary>
        /// The aided type starts as Unaided unless given here or changed later through WithAided,
        /// and the last value before Build is used.
        /// </summary>
        public ToneReadingSetBuilder(Ear ear, ConductionType conductionType,
            AidedType aidedType = AidedType.Unaided)
        {
            this.ear = ear;
            this.conductionType = conductionType;
            this.aidedType = aidedType;
        }

        public ReadingSet Build() => new ReadingSet(ear, conductionType, aidedType, Readings, null)
        {
            ExtensionData = extensionData
        };

        public ToneReadingSetBuilder HavingReading(ToneSpeechReadingType readingType, uint frequency,
            Action<IToneReadingBuilder> configure = null)
        {
            var builder = ToneReadingBuilder.Create(readingType, frequency);

            if (configure != null)
            {
                configure(builder);
            }

            Readings.Add(builder.Build());
            return this;
        }

        IToneReadingSetBuilder IToneReadingSetBuilder.HavingReading(ToneSpeechReadingType readingType,
            uint frequency, Action<IToneReadingBuilder> configure) =>
            HavingReading(readingType, frequency, configure);

        public ToneReadingSetBuilder WithAided(AidedType aidedType)
        {
            this.aidedType = aidedType;
            return this;
        }

        IToneReadingSetBuilder IToneReadingSetBuilder.WithAided(AidedType aidedType) => WithAided(aidedType);

        public ToneReadingSetBuilder WithExtensionData(ExtensionDataObject extensionData)
        {
            this.extensionData = extensionData;
            return this;
        }

        IToneReadingSetBuilder IToneReadingSetBuilder.WithExtensionData(ExtensionDataObject extensionData) =>
            WithExtensionData(extensionData);
    }
}
