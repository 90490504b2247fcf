/*
 * Maps reading types and test conditions to a ConductionType through three static ValueResolver
 * tables, all filled once in the static constructor. One table serves tone readings, one speech
 * readings and one test conditions. Each Register call names the result value, and AddRule gives
 * the predicate an input must satisfy for it.
 */
using ObdeVex.Common.Tools;

namespace ObdeVex.Model.Audiometry.ReadingTypesTranslations
{
    public class ConductionTypeResolver
    {
        private static readonly ValueResolver<ConductionType, ToneSpeechReadingType> resolver =
            new ValueResolver<ConductionType, ToneSpeechReadingType>();

        private static readonly ValueResolver<ConductionType, ToneSpeechReadingType> speechResolver =
            new ValueResolver<ConductionType, ToneSpeechReadingType>();

        private static readonly ValueResolver<ConductionType, TestConditions> TestConditionsResolver =
            new ValueResolver<ConductionType, TestConditions>();

        static ConductionTypeResolver()
        {
            // For tones, air-conduction readings with or without a response map to Air, and bone
            // ones map to Bone.
            resolver.Register(ConductionType.Air).AddRule(t => t == ToneSpeechReadingType.AC || t == ToneSpeechReadingType.ACNoResponse);

            resolver.Register(ConductionType.Bone).AddRule(
                t => t == ToneSpeechReadingType.BC || t == ToneSpeechReadingType.BCNoResponse);

            resolver.Register(ConductionType.UThreshold).AddRule(t => t == ToneSpeechReadingType.UThreshold);

            resolver.Register(ConductionType.FreeField).AddRule(t => t == ToneSpeechReadingType.FreeField);


            // For speech, the air-conduction reading types map to Phones rather than Air, and no
            // bone types are registered.
            speechResolver.Register(ConductionType.Phones).AddRule(t => t == ToneSpeechReadingType.AC || t == ToneSpeechReadingType.ACNoResponse);


            speechResolver.Register(ConductionType.UThreshold).AddRule(t => t == ToneSpeechReadingType.UThreshold);

            speechResolver.Register(ConductionType.FreeField).AddRule(t => t == ToneSpeechReadingType.FreeField);


            // The uncomfortable-level rule is registered before Air and Bone, whose signal-output
            // rules could also hold for the same conditions.
            TestConditionsResolver.Register(ConductionType.UThreshold).AddRule(
                testConditions => testConditions.MeasurementType == MeasurementType.UncomfortableLevel);

            TestConditionsResolver.Register(ConductionType.Air).AddRule(testConditions => testConditions.StimulusSignalOutput == SignalOutput.AirConductorLeft || testConditions.StimulusSignalOutput == SignalOutput.AirConductorRight);

            TestConditionsResolver.Register(ConductionType.Bone).AddRule(testConditions => testConditions.StimulusSignalOutput == SignalOutput.BoneConductorRight || testConditions.StimulusSignalOutput == SignalOutput.BoneConductorLeft);
        }


        public static ConductionType ResolveForTone(ToneSpeechReadingType toneSpeechReading)
        {
            return resolver.ResolveFirstMatch(toneSpeechReading);
        }

        public static ConductionType ResolveForSpeech(ToneSpeechReadingType toneSpeechReading)
        {
            return speechResolver.ResolveFirstMatch(toneSpeechReading);
        }

        internal static ConductionType Resolve(TestConditions testConditions)
        {
            ConductionType conductionType;
            if (TestConditionsResolver.TryResolveFirstMatch(testConditions, out conductionType))
            {
                return conductionType;
            }

            // Conditions that match no rule are treated as Air.
            return ConductionType.Air;
        }
    }
}
