/*
 * Fluent builder for a set of speech readings. HavingReading adds one reading by type, intensity
 * and score percent, with an optional configure callback; set-level aided state, syllabication and
 * extension data are chained on.
 */
using System;
using System.Runtime.Serialization;

#pragma warning disable CS1591

namespace ObdeVex.Model.Audiometry.Factories {
    public interface ISpeechReadingSetBuilder {
        ISpeechReadingSetBuilder HavingReading(ToneSpeechReadingType readingType, int intensity,
                                               int scorePercent,
                                               Action<ISpeechReadingBuilder> configure = null);
        ISpeechReadingSetBuilder WithExtensionData(ExtensionDataObject extensionData);
        ISpeechReadingSetBuilder WithAided(AidedType aidedType);
        ISpeechReadingSetBuilder WithSyllabication(Syllabication? syllabication);
    }
}
