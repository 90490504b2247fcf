/*
 * Converts a ReadingType, which pairs a conduction type with a no-response flag, back to its
 * ToneSpeechReadingType. This is the reverse direction of the conduction and no-response
 * resolvers. Each registration lists the field values a ReadingType must have to resolve to that
 * type.
 */
using ObdeVex.Common.Tools;

namespace ObdeVex.Model.Audiometry.ReadingTypesTranslations
{
    public struct ReadingType
    {
        public ConductionType ConductionType;
        public bool NoResponse;

        public ReadingType(ConductionType conductionType, bool noResponse)
        {
            ConductionType = conductionType;
            NoResponse = noResponse;
        }
    }

    public sealed class ToneReadingTypeResolver
    {
        private static readonly ValueResolver<ToneSpeechReadingType, ReadingType> valueResolver =
            new ValueResolver<ToneSpeechReadingType, ReadingType>();

        static ToneReadingTypeResolver()
        {
            valueResolver.Register(ToneSpeechReadingType.AC).AddRule(r => r.ConductionType == ConductionType.Air).AddRule(r => r.NoResponse == false);
            valueResolver.Register(ToneSpeechReadingType.ACNoResponse).AddRule(r => r.ConductionType == ConductionType.Air).AddRule(r => r.NoResponse == true);
            valueResolver.Register(ToneSpeechReadingType.BC).AddRule(r => r.ConductionType == ConductionType.Bone).AddRule(r => r.NoResponse == false);
            valueResolver.Register(ToneSpeechReadingType.BCNoResponse).AddRule(r => r.ConductionType == ConductionType.Bone).AddRule(r => r.NoResponse == true);
            // UThreshold and FreeField test only the conduction type, so the NoResponse flag has
            // no bearing on them.
            valueResolver.Register(ToneSpeechReadingType.UThreshold).AddRule(r => r.ConductionType == ConductionType.UThreshold);
            valueResolver.Register(ToneSpeechReadingType.FreeField).AddRule(r => r.ConductionType == ConductionType.FreeField);

            // AC and ACNoResponse are registered again so that Phones readings, which the speech
            // mapping produces, also resolve back to them.
            valueResolver.Register(ToneSpeechReadingType.AC).AddRule(r => r.ConductionType == ConductionType.Phones).AddRule(r => r.NoResponse == false);
            valueResolver.Register(ToneSpeechReadingType.ACNoResponse).AddRule(r => r.ConductionType == ConductionType.Phones).AddRule(r => r.NoResponse == true);
        }

        public static ToneSpeechReadingType Resolve(ReadingType readingType)
        {
            return valueResolver.ResolveFirstMatch(readingType);
        }
    }
}
