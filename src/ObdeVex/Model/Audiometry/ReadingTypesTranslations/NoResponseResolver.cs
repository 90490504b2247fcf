/*
 * Tells whether a tone or speech reading type denotes no response. Only ACNoResponse and
 * BCNoResponse satisfy the rule registered for true, and false is registered after it with no
 * rule.
 */
using ObdeVex.Common.Tools;

namespace ObdeVex.Model.Audiometry.ReadingTypesTranslations
{
    public class NoResponseResolver
    {
        private static readonly ValueResolver<bool, ToneSpeechReadingType> resolver =
            new ValueResolver<bool, ToneSpeechReadingType>();

        static NoResponseResolver()
        {
            resolver.Register(true).AddRule(toneReading => toneReading == ToneSpeechReadingType.ACNoResponse || toneReading == ToneSpeechReadingType.BCNoResponse);
            resolver.Register(false);
        }

        public static bool Resolve(ToneSpeechReadingType speechReadingType)
        {
            return resolver.ResolveFirstMatch(speechReadingType);
        }
    }
}
