/*
 * Builds one ToneReading: the reading type and frequency are fixed by the constructor or the
 * static Create shortcut, and the With methods fill in optional values before Build. Each optional
 * value that is never set goes in as its default, so a reading without WithDecibels has a null Db.
 * The explicit interface members forward to the public methods, letting code that holds only
 * IToneReadingBuilder, as ToneReadingSetBuilder callbacks do, set the same fields.
 */
using System.Runtime.Serialization;

namespace ObdeVex.Model.Audiometry.Factories
{
    public class ToneReadingBuilder : IToneReadingBuilder
    {
        private readonly uint frequency;
        private readonly ToneSpeechReadingType readingType;
        private AidedType aidedType;

        private BsaMaskingRuleType bsaMaskingRuleType;
        /// <summary>
        /// Null when no level is given; such a reading is skipped by HasFrequency and makes
        /// GetReading throw.
        /// </summary>
        private double? db;
        private ExtensionDataObject extensionData;
        private bool masked;

        /// <summary>
        /// Holds the caller's array reference as given, without a copy, until Build.
        /// </summary>
        private double[] turningPoints;

        public ToneReadingBuilder(ToneSpeechReadingType readingType, uint frequency)
        {
            this.readingType = readingType;
            this.frequency = frequency;
        }

        public static ToneReadingBuilder Create(ToneSpeechReadingType readingType, uint frequency) =>
            new ToneReadingBuilder(readingType, frequency);

        /// <summary>
        /// When not set, masking is false, turning points are null and the BSA masking rule type is
        /// the enum's default value.
        /// </summary>
        public ToneReading Build() => new ToneReading(readingType, db, frequency, masked, turningPoints,
            bsaMaskingRuleType)
        {
            ExtensionData = extensionData
        };

        public ToneReadingBuilder WithAided(AidedType aidedType)
        {
            this.aidedType = aidedType;
            return this;
        }

        IToneReadingBuilder IToneReadingBuilder.WithAided(AidedType aidedType) => WithAided(aidedType);

        /// <summary>
        /// Unlike its siblings, this public method returns the interface type, so a chain
        /// continuing from it sees only IToneReadingBuilder members.
        /// </summary>
        public IToneReadingBuilder WithBsaMaskingRulesType(BsaMaskingRuleType bsaMaskingRuleType)
        {
            this.bsaMaskingRuleType = bsaMaskingRuleType;
            return this;
        }

        IToneReadingBuilder IToneReadingBuilder.WithBsaMaskingRulesType(BsaMaskingRuleType bsaMaskingRuleType) =>
            WithBsaMaskingRulesType(bsaMaskingRuleType);

        public ToneReadingBuilder WithDecibels(double? db)
        {
            this.db = db;
            return this;
        }

        IToneReadingBuilder IToneReadingBuilder.WithDecibels(double? db) => WithDecibels(db);

        public ToneReadingBuilder WithExtensionData(ExtensionDataObject extensionData)
        {
            this.extensionData = extensionData;
            return this;
        }

        IToneReadingBuilder IToneReadingBuilder.WithExtensionData(ExtensionDataObject extensionData) =>
            WithExtensionData(extensionData);

        public ToneReadingBuilder WithMasking(bool masked)
        {
            this.masked = masked;
            return this;
        }

        IToneReadingBuilder IToneReadingBuilder.WithMasking(bool masked) => WithMasking(masked);

        public ToneReadingBuilder WithTurningPoints(double[] vs)
        {
            turningPoints = vs;
            return this;
        }

        IToneReadingBuilder IToneReadingBuilder.WithTurningPoints(double[] vs) => WithTurningPoints(vs);
    }
}
