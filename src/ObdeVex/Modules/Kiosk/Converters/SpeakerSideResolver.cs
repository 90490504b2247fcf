/*
 * Maps a speaker side to the matching ear in the domain model, using a lookup table filled once in
 * the static constructor.
 */
using ObdeVex.Common.Tools;
using ObdeVex.Domain;
using TeslaIntegration.Interfaces;

namespace ObdeVex.Modules.Kiosk.Converters
{
    class SpeakerSideResolver
    {
        static ValueResolver<Domain.Ear, SpeakerSide> resolver = new ValueResolver<Domain.Ear, SpeakerSide>();

        static SpeakerSideResolver()
        {
            resolver.Register(Ear.Left)
               .AddRule(e => e == SpeakerSide.Left);

            resolver.Register(Ear.Right)
               .AddRule(e => e == SpeakerSide.Right);

            resolver.Register(Ear.Both)
               .AddRule(e => e == SpeakerSide.Both);
        }

        /// <summary>
        /// Left, Right and Both each become the Ear member of the same name.
        /// </summary>
        public static Ear Resolve(SpeakerSide speakerSide)
        {
            return resolver.Resolve(speakerSide);
        }
    }
}
