/*
 * Assembles an AudiometryTest through a fluent chain: each With or Having call stores one value
 * and returns the same builder, and Build hands everything to the AudiometryTest constructor.
 * Reading sets accumulate in the order they are added, either as finished ReadingSet objects or
 * through nested speech and tone builders that a callback configures and that are built at once.
 * Device settings can be given directly, decoded from a raw byte array via DeviceSettingsFactory,
 * or built from custom values; whichever of these is called last wins.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ObdeVex.Domain;

namespace ObdeVex.Model.Audiometry.Factories
{
    public class AudiometryTestBuilder
    {
        /// <summary>
        /// Build passes this very list instance, so a second Build call passes the same list again.
        /// </summary>
        internal List<ReadingSet> ReadingSets = new List<ReadingSet>();
        private double? averageNoise;
        private DateTime dateOfTest;
        private DeviceSettings deviceSettings;
        private string examiner;
        private ExtensionDataObject extensionData;
        private TestSourceType testSourceType;
        private AudiogramTestType testType;

        /// <summary>
        /// Build can be called at any point; values never set go in as their defaults, such as a
        /// null examiner, null average noise and default(DateTime) for the test date. ExtensionData
        /// is assigned after construction by the object initializer.
        /// </summary>
        public AudiometryTest Build() => new AudiometryTest(dateOfTest, deviceSettings, examiner, testSourceType,
            testType, ReadingSets, averageNoise)
        {
            ExtensionData = extensionData
        };

        public AudiometryTestBuilder HavingDeviceSettings(DeviceSettings deviceSettings)
        {
            this.deviceSettings = deviceSettings;
            return this;
        }

        /// <summary>
        /// The callback must supply the bytes before the builder is built. The factory throws for
        /// fewer than five bytes and returns null for lengths other than five or eight, and that
        /// null replaces any settings set earlier.
        /// </summary>
        public AudiometryTestBuilder HavingDeviceSettingsFromByteArray(
            Action<IDeviceSettingFromByteArrayBuilder> configure)
        {
            var builder = new DeviceSettingsFromByteArrayBuilder();
            configure(builder);
            deviceSettings = builder.Build();
            return this;
        }

        public AudiometryTestBuilder HavingDeviceSettingsFromCustomData(
            Action<IDeviceSettingsFromCustomDataBuilder> configure)
        {
            var builder = new DeviceSettingsFromCustomDataBuilder();
            configure(builder);
            deviceSettings = builder.Build();
            return this;
        }

        public AudiometryTestBuilder HavingReadingSet(ReadingSet readingSet)
        {
            ReadingSets.Add(readingSet);
            return this;
        }

        /// <summary>
        /// The nested builder is built as soon as the callback returns, so the set's place in
        /// ReadingSets is fixed by when this call is made, not by when Build runs.
        /// </summary>
        public AudiometryTestBuilder HavingSpeechReadingSet(Ear ear, ConductionType conductionType,
            Action<ISpeechReadingSetBuilder> configure)
        {
            var builder = new SpeechReadingSetBuilder(ear, conductionType);
            configure(builder);
            ReadingSets.Add(builder.Build());
            return this;
        }

        public AudiometryTestBuilder HavingToneReadingSet(Ear ear, ConductionType conductionType,
            Action<IToneReadingSetBuilder> configure)
        {
            // Tone sets made here start as AidedType.Unaided, the ToneReadingSetBuilder
            // constructor default, unless the callback calls WithAided.
            var builder = new ToneReadingSetBuilder(ear, conductionType);
            configure(builder);
            ReadingSets.Add(builder.Build());
            return this;
        }

        public AudiometryTestBuilder WithAudiogramTestType(AudiogramTestType testType)
        {
            this.testType = testType;
            return this;
        }

        public AudiometryTestBuilder WithAverageNoise(double? averageNoise)
        {
            this.averageNoise = averageNoise;
            return this;
        }

        public AudiometryTestBuilder WithDateOfTest(DateTime dateOfTest)
        {
            this.dateOfTest = dateOfTest;
            return this;
        }

        public AudiometryTestBuilder WithExaminer(string examiner)
        {
            this.examiner = examiner;
            return this;
        }

        public AudiometryTestBuilder WithExtensionData(ExtensionDataObject extensionData)
        {
            this.extensionData = extensionData;
            return this;
        }

        public AudiometryTestBuilder WithTestSourceType(TestSourceType testSourceType)
        {
            this.testSourceType = testSourceType;
            return this;
        }
    }
}
