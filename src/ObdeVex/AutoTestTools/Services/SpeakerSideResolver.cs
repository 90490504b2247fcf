/*
 * Turns an Ear choice into the speaker sides to drive, using a static table of value-and-rule
 * pairs that the static constructor builds once, before the first call to Resolve.
 */
using ObdeVex.Common.Tools;
using ObdeVex.Domain;
using TeslaIntegration.Interfaces;

namespace ObdeVex.AutoTestTools.Services
{
    public class SpeakerSideResolver
    {
        /// <summary>
        /// Shared by all callers; each registered SpeakerSide array is paired with a predicate over
        /// the requested Ear.
        /// </summary>
        private static readonly ValueResolver<SpeakerSide[], Ear> resolver;

        static SpeakerSideResolver()
        {
            // Both ears maps to two speakers, right first.
            resolver = new ValueResolver<SpeakerSide[], Ear>();
            resolver.Register(new[] { SpeakerSide.Right, SpeakerSide.Left })
                .AddRule(r => r == Ear.Both);
            resolver.Register(new[] { SpeakerSide.Right })
                .AddRule(r => r == Ear.Right);
            resolver.Register(new[] { SpeakerSide.Left })
                .AddRule(r => r == Ear.Left);
            // No ear yields an empty array, not null.
            resolver.Register(new SpeakerSide[] { })
                .AddRule(r => r == Ear.None);
        }

        public static SpeakerSide[] Resolve(Ear ear)
        {
            // Each rule is an equality test on one Ear value, so Ear.Left, for example, matches
            // only the third entry.
            return resolver.ResolveFirstMatch(ear);
        }
    }
}
