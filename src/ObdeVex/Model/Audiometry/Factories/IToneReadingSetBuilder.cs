/*
 * Fluent builder for a tone reading set; HavingReading adds a reading by type and frequency, and
 * here the configure callback has no default.
 */
using System;
using System.Runtime.Serialization;

#pragma warning disable CS1591

namespace ObdeVex.Model.Audiometry.Factories {
    public interface IToneReadingSetBuilder {
        IToneReadingSetBuilder HavingReading(ToneSpeechReadingType readingType, uint frequency,
                                             Action<IToneReadingBuilder> configure);
        IToneReadingSetBuilder WithAided(AidedType aidedType);
        IToneReadingSetBuilder WithExtensionData(ExtensionDataObject extensionData);
    }
}
