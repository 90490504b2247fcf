/*
 * Fluent options for a single speech reading, covering extension data and masking; missing-doc
 * warnings are off.
 */
using System.Runtime.Serialization;

#pragma warning disable CS1591

namespace ObdeVex.Model.Audiometry.Factories {
    public interface ISpeechReadingBuilder {
        ISpeechReadingBuilder WithExtensionData(ExtensionDataObject extensionData);

        ISpeechReadingBuilder WithMasking(bool masked);
    }
}
