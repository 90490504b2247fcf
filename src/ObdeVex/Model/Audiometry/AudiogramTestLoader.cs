/*
 * Decodes audiometer results into AudiometryTest objects from two byte layouts. Translate walks a
 * packed stream of one byte per value: air, bone and U-threshold tone sections, then a speech
 * section. It can stop only at section boundaries. BuildFromBytes, LoadFromBinary, LoadFromFile
 * and LoadFromDualComm all feed Translate and differ only in where the bytes and the optional
 * DeviceSettings come from. TryLoadFromFile instead reads a fixed-offset record with a text header
 * and two-byte thresholds, which CreateToneReadings decodes. Both decoders index by the shared
 * frequencies table and pass their results to AudiometryTestBuilder.
 */
namespace ObdeVex.Model.Audiometry
{
    using ObdeVex.Domain;
    using ObdeVex.Model.Audiometry.Factories;
    using ObdeVex.Model.Audiometry.Interfacing;
    using Bralera.Hardware.Audiometer;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;

    /// <summary>IMPURE.</summary> 
    public class AudiogramTestLoader
    {
        public const double NoResponseDecibelValue = 142;
        /// <summary>
        /// Eleven test frequencies in Hz, whose order fixes the byte order of every tone section.
        /// Translate reads a left byte then a right byte per frequency, and CreateToneReadings
        /// reads one two-byte value per frequency; both come to 22 bytes a section.
        /// </summary>
        private static readonly uint[] frequencies = { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };

        /// <summary>
        /// Settings bytes are optional; when they are null the test gets no DeviceSettings.
        /// WithTestSourceType is not called on this path.
        /// </summary>
        public static AudiometryTest BuildFromBytes(byte[] settings, byte[] array)
        {
            DeviceSettings deviceSettings = null;

            if (settings != null)
            {
                deviceSettings = DeviceSettingsFactory.CreateFromDevicesByteArray(settings);
            }

            return Translate(array, deviceSettings, null);
        }

        /// <summary>
        /// Unlike the other loaders this is an instance method: it calls Import on a fresh
        /// ImportFrom270 before MakeDownload.
        /// </summary>
        public Download Fetch270()
        {
            var device = new ImportFrom270();
            device.Import();
            return device.MakeDownload();
        }

        public static AudiometryTest LoadFromBinary(byte[] array, DeviceSettings deviceSettings = null, TestSourceType? testSourceType = null)
        {
            var audiometryTest = Translate(array, deviceSettings, testSourceType);

            return audiometryTest;
        }

        /// <summary>
        /// Device settings are read before the results, both over the same ALInterface, which is
        /// disposed when the method returns or throws.
        /// </summary>
        public static AudiometryTest LoadFromDualComm()
        {
            using var audiometer = new ALInterface();
            var deviceSettings = DeviceSettingsFactory.CreateFromDevicesByteArray(audiometer.ReadDeviceSettingsBinary());
            return Translate(audiometer.ReadAsBinary(), deviceSettings);
        }

        /// <summary>
        /// Reads at most the first 1024 bytes into a zero-filled buffer. That length always exceeds
        /// the 116 bytes Translate consumes, so all four sections are decoded. For a shorter file
        /// each trailing zero byte becomes a -10 dB tone reading, and the speech entries it fills
        /// are dropped for negative level.
        /// </summary>
        public static AudiometryTest LoadFromFile(string filename)
        {
            using var stream = File.OpenRead(filename);
            byte[] array = new byte[1024];
            stream.Read(array, 0, 1024);

            return LoadFromBinary(array);
        }

        public static AudiometryTest Translate(byte[] dataArray, DeviceSettings deviceSettings = null, TestSourceType? testSourceType = null)
        {
            // Bytes 0 and 1 are not read by this decoder.
            int offset = 2;

            var insertSelected = deviceSettings?.InsertSelected ?? false;

            // The test date is the moment of decoding, not a value from the data.
            var builder = new AudiometryTestBuilder()
                .WithDateOfTest(DateTime.Now);
            
            builder.HavingDeviceSettings(deviceSettings);

            if (testSourceType.HasValue)
            {
                builder.WithTestSourceType(testSourceType.Value);
            }

            var earOrder = new[] { Ear.Left, Ear.Right };
            var readingSets = new[] { new List<Reading>(), new List<Reading>() };

            ToneReadingSetBuilder[] toneReadingSetBuilders = {
                new ToneReadingSetBuilder(Ear.Left, ConductionType.Air),
                new ToneReadingSetBuilder(Ear.Right, ConductionType.Air),
            };

            // Air
            for (var freqIx = 0; freqIx < frequencies.Length; freqIx++)
            {
                for (var earIx = 0; earIx < 2; earIx++)
                {
                    // Sections are frequency-major: for each frequency, a left-ear byte then a
                    // right-ear byte, so air fills bytes 2 to 23.
                    var raw = dataArray[offset++];
                    bool masked = false;

                    // When bit 6 (masking) is set, bits 6 and 7 are cleared, leaving a level of 0
                    // to 63; otherwise the whole byte is used as the level.
                    if ((raw & 0b0100_0000) != 0)
                    {
                        raw &= 0b0011_1111;
                        masked = true;
                    }
                    var hearingLevel = (int)raw;
                    // A level of 60 adds no reading. Its byte is already consumed, so the later
                    // offsets stay aligned.
                    if (hearingLevel == 60) continue;

                    // Steps of 2.5 dB from -10, truncated toward zero by integer division. Level
                    // 20 gives (500-100)/10 = 40 dB, level 3 gives -25/10 = -2 dB, and level 0
                    // gives -10 dB.
                    var dB = hearingLevel * 25 - 100;
                    dB /= 10;

                    toneReadingSetBuilders[earIx].HavingReading(ToneSpeechReadingType.AC, frequencies[freqIx], b => b
                            .WithDecibels(dB)
                            .WithMasking(masked));
                }
            }

            // Both air sets are added even when every byte was skipped.
            foreach (var builder1 in toneReadingSetBuilders)
            {
                builder.HavingReadingSet(builder1.Build());
            }

            // Length is checked only between sections. A stream that ends here yields an air-only
            // test, so any section that is present must be complete or the read throws
            // IndexOutOfRangeException.
            if (offset >= dataArray.Length) return builder.Build();

            var toneBuilders = new[]
            {
                new ToneReadingSetBuilder(Ear.Left, ConductionType.Bone),
                new ToneReadingSetBuilder(Ear.Right, ConductionType.Bone),
            };

            // Bone
            for (var freqIx = 0; freqIx < frequencies.Length; freqIx++)
            {
                // Bone section, bytes 24 to 45: same byte encoding as air, recorded as BC
                // readings.
                for (var earIx = 0; earIx < 2; earIx++)
                {
                    var raw = dataArray[offset++];

                    bool masked = false;

                    if ((raw & 0b0100_0000) > 0)
                    {
                        raw &= 0b0011_1111;
                        masked = true;
                    }
                    var hearingLevel = (int)raw;
                    if (hearingLevel == 60) continue;

                    var dB = hearingLevel * 25 - 100;
                    dB /= 10;
                    toneBuilders[earIx].HavingReading(ToneSpeechReadingType.BC, frequencies[freqIx], b => b
                            .WithDecibels(dB)
                            .WithMasking(masked));
                }
            }
            foreach (var builder1 in toneBuilders)
            {
                builder.HavingReadingSet(builder1.Build());
            }
            if (offset >= dataArray.Length) return builder.Build();

            // U Thresholds
            toneBuilders = new[]
            {
                new ToneReadingSetBuilder(Ear.Left, ConductionType.UThreshold),
                new ToneReadingSetBuilder(Ear.Right, ConductionType.UThreshold),
            };
            // U-threshold section, bytes 46 to 67, with the same encoding again.
            for (var freqIx = 0; freqIx < frequencies.Length; freqIx++)
            {
                for (var earIx = 0; earIx < 2; earIx++)
                {
                    var raw = dataArray[offset++];
                    bool masked = false;

                    if ((raw & 0b0100_0000) > 0)
                    {
                        raw &= 0b0011_1111;
                        masked = true;
                    }
                    var hearingLevel = (int)raw;
                    if (hearingLevel == 60) continue;

                    var dB = hearingLevel * 25 - 100;
                    dB /= 10;
                    
                    toneBuilders[earIx].HavingReading(ToneSpeechReadingType.UThreshold, frequencies[freqIx], b => b
                            .WithDecibels(dB)
                            .WithMasking(masked));
                }
            }
            foreach (var builder1 in toneBuilders)
            {
                builder.HavingReadingSet(builder1.Build());
            }

            if (offset >= dataArray.Length) return builder.Build();

            // Speech
            var speechReadingSetBuilders = new[] { new SpeechReadingSetBuilder(Ear.Left, ConductionType.Phones), new SpeechReadingSetBuilder(Ear.Right, ConductionType.Phones) };
            // Speech has 12 entries, each a left pair then a right pair of level byte and score
            // byte: 48 bytes, 68 to 115.
            for (var freqIx = 0; freqIx < 12; freqIx++)
            {
                for (var earIx = 0; earIx < 2; earIx++)
                {
                    var raw = dataArray[offset++];
                    // The score byte has no masking bit and is used as-is. Both bytes are read
                    // before any skip, so the next pair stays aligned.
                    var score = dataArray[offset++];
                    bool masked = false;

                    if ((raw & 0b0100_0000) > 0)
                    {
                        raw &= 0b0011_1111;
                        masked = true;
                    }
                    var hearingLevel = (int)raw;
                    if (hearingLevel == 60) continue;

                    var dB = hearingLevel * 25 - 100;
                    dB /= 10;
                    // A score above 100 or a negative level drops the entry. Since level 0 gives
                    // -10 dB, only levels of 4 and above survive.
                    if (score > 100 || score < 0 || dB < 0) continue;

                    // The decoded dB becomes the speech intensity, and every speech entry is typed
                    // AC.
                    speechReadingSetBuilders[earIx].HavingReading(ToneSpeechReadingType.AC, dB, score, b => {
                        b.WithMasking(masked);
                    });
                }
            }
            foreach (var builder1 in speechReadingSetBuilders)
            {
                builder.HavingReadingSet(builder1.Build());
            }

            return builder.Build();
        }

        /// <summary>
        /// Decodes a different layout: a header with serial number, date text and model strings,
        /// then blocks of 22 bytes per ear and conduction type. It returns false for files under 40
        /// bytes or too short to hold any air byte. Otherwise it returns true, and any partial
        /// block yields an empty reading set.
        /// </summary>
        public static bool TryLoadFromFile(string filePath, out AudiometryTest audiometryTest)
        {
            audiometryTest = null;
            byte[] rawArray = File.ReadAllBytes(filePath);
            if (rawArray.Length < 40)
            {
                return false;
            }

            var testReference = BitConverter.ToInt16(rawArray.Skip(0).Take(2).ToArray(), 0);

            // Two-byte unsigned serial number at offset 2, in the machine byte order that
            // BitConverter uses.
            var seriaTaken = BitConverter.ToUInt16(rawArray.Skip(2).Take(2).ToArray(), 0);
            var batteryInserted = rawArray.Skip(4).Take(1).FirstOrDefault();
            // Bytes 5 to 24 read as ASCII text; NUL padding is stripped before parsing.
            var testDate = Encoding.ASCII.GetString(rawArray.Skip(5).Take(20).ToArray());
            var globalModel = Encoding.ASCII.GetString(rawArray.Skip(25).Take(8).ToArray());
            var modelTaken = Encoding.ASCII.GetString(rawArray.Skip(33).Take(8).ToArray());
            var flags = new BitArray(rawArray.Skip(41).Take(1).ToArray());

            // Skip and Take do not throw on a short array; a block past the end comes back shorter
            // or empty.
            var leftAirReadings = rawArray.Skip(65).Take(22).ToArray();
            var rightAirReadings = rawArray.Skip(87).Take(22).ToArray();
            var leftBoneReadings = rawArray.Skip(109).Take(22).ToArray();
            var rightBoneReadings = rawArray.Skip(131).Take(22).ToArray();
            var leftUReadings = rawArray.Skip(153).Take(22).ToArray();
            var rightUReadings = rawArray.Skip(175).Take(22).ToArray();
            var leftSpeechReadings = rawArray.Skip(197).Take(36).ToArray();
            var rightSpeechReadings = rawArray.Skip(233).Take(36).ToArray();
            if (rightAirReadings.Length == 0 && leftAirReadings.Length == 0) return false;

            var dt = new DateTime();
            // Only text in d/M/yyyy form parses. Otherwise dt stays DateTime.MinValue, and the
            // result goes in as the calibration date, not the test date.
            if (testDate.Length > 10)
                DateTime.TryParseExact(testDate.Replace("\0", string.Empty), "d/M/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
      
            var deviceSettingsStr = globalModel.Replace("\0", string.Empty);
            // The test date is set to today, and examiner and source type are fixed values. Both
            // phone types get the same model text from offsets 25 to 32, and the product name
            // comes from offsets 33 to 40.
            var builder = new AudiometryTestBuilder()
                .WithDateOfTest(DateTime.Today)
                .WithExaminer("Test")
                .WithTestSourceType(TestSourceType.Bekesy)
                .WithAudiogramTestType(AudiogramTestType.Bekesy)
                .HavingDeviceSettingsFromCustomData(c => c
                    .WithPhoneTypes(new[] { deviceSettingsStr, deviceSettingsStr })
                    .WithSerialNumber(seriaTaken)
                    .WithProductName(modelTaken.Replace("\0", string.Empty))
                    .WithCalibrationDate(dt)); 
            
            // For each conduction type the right ear is added before the left, the reverse of
            // Translate.
            builder.HavingReadingSet(CreateToneReadings(new ToneReadingSetBuilder(Ear.Right, ConductionType.Air), rightAirReadings, ToneSpeechReadingType.AC));
            builder.HavingReadingSet(CreateToneReadings(new ToneReadingSetBuilder(Ear.Left, ConductionType.Air), leftAirReadings, ToneSpeechReadingType.AC));
            builder.HavingReadingSet(CreateToneReadings(new ToneReadingSetBuilder(Ear.Right, ConductionType.Bone), rightBoneReadings, ToneSpeechReadingType.BC));
            builder.HavingReadingSet(CreateToneReadings(new ToneReadingSetBuilder(Ear.Left, ConductionType.Bone), leftBoneReadings, ToneSpeechReadingType.BC));
            builder.HavingReadingSet(CreateToneReadings(new ToneReadingSetBuilder(Ear.Right, ConductionType.UThreshold), rightUReadings, ToneSpeechReadingType.UThreshold));
            builder.HavingReadingSet(CreateToneReadings(new ToneReadingSetBuilder(Ear.Left, ConductionType.UThreshold), leftUReadings, ToneSpeechReadingType.UThreshold));
            audiometryTest = builder.Build();
            return true;
        }

        /// <summary>
        /// Reads 11 two-byte signed values, one per frequency, and stores each as decibels
        /// unchanged except -20, which adds no reading. A block of any other length, such as a
        /// truncated one, gives a set with no readings.
        /// </summary>
        private static ReadingSet CreateToneReadings(ToneReadingSetBuilder toneReadingSetBuilder, byte[] thresholdData, ToneSpeechReadingType toneSpeechReadingType)
        {
            var readings = new List<Reading>();

            if (thresholdData.Length != 22)
            {
                return toneReadingSetBuilder.Build();
            }

            for (int ix = 0; ix < frequencies.Length; ix++)
            {
                var dBTwo = new byte[] { thresholdData[ix * 2], thresholdData[ix * 2 + 1] };
                var dB = BitConverter.ToInt16(dBTwo, 0);
                if (dB != -20)
                    toneReadingSetBuilder.HavingReading(toneSpeechReadingType, frequencies[ix], b => b
                        .WithDecibels(dB)
                    );
            }

            return toneReadingSetBuilder.Build();
        }

        private static Reading MakeSpeech(int intensity, int scorePercent, bool isMasked, ToneSpeechReadingType toneSpeechReadingType)
        {
            return new SpeechReading(intensity, scorePercent, isMasked, toneSpeechReadingType);
        }

        private static Reading MakeTone(uint freq, int db, bool isMasked, ToneSpeechReadingType toneSpeechReadingType)
        {
            ModifyIfNoResponse(db, toneSpeechReadingType);

            return new ToneReading(toneSpeechReadingType, db, freq, isMasked);
        }

        private static void ModifyIfNoResponse(int db, ToneSpeechReadingType toneSpeechReadingType)
        {
            if (db == NoResponseDecibelValue)
            {
                switch (toneSpeechReadingType)
                {
                    case ToneSpeechReadingType.AC:
                        toneSpeechReadingType = ToneSpeechReadingType.ACNoResponse;
                        break;

                    case ToneSpeechReadingType.BC:
                        toneSpeechReadingType = ToneSpeechReadingType.BCNoResponse;
                        break;
                }
                db = 110;
            }
        }

    }
}
