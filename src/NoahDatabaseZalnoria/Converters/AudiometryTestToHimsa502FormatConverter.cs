using ObdeVex.Model.Audiometry;
using HIMSA.AudioSession.Format502;
using System.Globalization;
using System.Linq;

namespace NoahDatabaseZalnoria.Converters
{
    /// <summary>
    /// Converts an audiometry test to the HIMSA audiogram standard (format 502) that other Noah
    /// modules read.
    /// </summary>
    public class AudiometryTestToHimsa502FormatConverter
    {
        /// <summary>
        /// One tone threshold audiogram for each air, bone and free-field reading set, with the set's
        /// signal output; its points are the tone readings that have a level. Other reading sets
        /// (uncomfortable levels, speech) are left out.
        /// </summary>
        public HIMSAAudiometricStandard Convert(AudiometryTest test)
        {
            HIMSAAudiometricStandard himsa = new HIMSAAudiometricStandard();
            foreach (ReadingSet readingSet in test.ReadingSets ?? Enumerable.Empty<ReadingSet>())
            {
                if (readingSet.ConductionType != ConductionType.Air && readingSet.ConductionType != ConductionType.Bone && readingSet.ConductionType != ConductionType.FreeField)
                    continue;

                HIMSAAudiometricStandardToneThresholdAudiogram audiogram = new HIMSAAudiometricStandardToneThresholdAudiogram();
                audiogram.AudMeasurementConditions.StimulusSignalOutput = SignalOutputTypeResolver.Resolve(readingSet.Ear, readingSet.ConductionType, readingSet.AidedType);
                foreach (ToneReading reading in (readingSet.Readings ?? Enumerable.Empty<Reading>()).OfType<ToneReading>().Where(r => r.Db.HasValue))
                {
                    audiogram.TonePoints.Add(new TonePoints_Type
                    {
                        StimulusFrequency = reading.Frequency.ToString(CultureInfo.InvariantCulture),
                        StimulusLevel = (decimal)reading.Db.Value,
                        TonePointStatus = reading.ToneSpeechReadingType == ToneSpeechReadingType.ACNoResponse || reading.ToneSpeechReadingType == ToneSpeechReadingType.BCNoResponse
                            ? PointStatus_Type.NoResponse
                            : PointStatus_Type.Normal
                    });
                }

                himsa.ToneThresholdAudiogram.Add(audiogram);
            }

            return himsa;
        }
    }
}
