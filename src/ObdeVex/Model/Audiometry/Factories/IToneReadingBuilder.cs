/*
 * Fluent options for one tone reading: aided state, masking rule, masking flag, a nullable decibel
 * level, turning points and extension data, each returning the builder for chaining.
 */
using System.Runtime.Serialization;

#pragma warning disable CS1591

namespace ObdeVex.Model.Audiometry.Factories
{
    public interface IToneReadingBuilder {
        IToneReadingBuilder WithAided(AidedType aidedType);

        IToneReadingBuilder WithBsaMaskingRulesType(BsaMaskingRuleType bsaMaskingRulesType);

        IToneReadingBuilder WithDecibels(double? db);

        IToneReadingBuilder WithExtensionData(ExtensionDataObject extensionData);

        IToneReadingBuilder WithMasking(bool masked);

        IToneReadingBuilder WithTurningPoints(double[] vs);
    }
}
