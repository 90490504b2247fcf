/*
 * Holds two ValueResolver instances, one for each direction, which the static constructor fills
 * once before any Resolve call runs.
 */
using ObdeVex.Common.Tools;
using InternalGender = ObdeVex.Domain.Gender;
using PublicGender = Bralera.DataProvider.Gender;

namespace Bralera.DataProvider.Resolvers
{
    /// <summary>
    /// Maps each public Gender value to the same-named ObdeVex.Domain.Gender value, and maps
    /// each internal value back the same way.
    /// </summary>
    public class GenderResolver
    {
        /// <summary>
        /// Its registered results are internal genders, each with a rule that tests a public
        /// gender, so Resolve(PublicGender) uses this resolver.
        /// </summary>
        private static readonly ValueResolver<InternalGender, PublicGender> ResolverToAmpliObdeVex;
        /// <summary>
        /// Its registered results are public genders, each with a rule that tests an internal
        /// gender; Resolve(InternalGender) uses this resolver.
        /// </summary>
        private static readonly ValueResolver<PublicGender, InternalGender> ResolverToCommonDb;

        static GenderResolver()
        {
            ResolverToCommonDb = new ValueResolver<PublicGender, InternalGender>();
            ResolverToCommonDb.Register(PublicGender.Female).AddRule(t => t == InternalGender.Female);
            ResolverToCommonDb.Register(PublicGender.Male).AddRule(t => t == InternalGender.Male);
            // PublicGender.None pairs with InternalGender.NotSpecified; this is the only pair
            // whose member names differ.
            ResolverToCommonDb.Register(PublicGender.None).AddRule(t => t == InternalGender.NotSpecified);

            ResolverToAmpliObdeVex = new ValueResolver<InternalGender, PublicGender>();
            ResolverToAmpliObdeVex.Register(InternalGender.Female).AddRule(t => t == PublicGender.Female);
            ResolverToAmpliObdeVex.Register(InternalGender.Male).AddRule(t => t == PublicGender.Male);
            ResolverToAmpliObdeVex.Register(InternalGender.NotSpecified).AddRule(t => t == PublicGender.None);
        }

        public static InternalGender Resolve(PublicGender gender)
        {
            // For example, PublicGender.Male passes only the rule registered with
            // InternalGender.Male, so the first match is InternalGender.Male.
            return ResolverToAmpliObdeVex.ResolveFirstMatch(gender);
        }

        public static PublicGender Resolve(InternalGender gender)
        {
            return ResolverToCommonDb.ResolveFirstMatch(gender);
        }
    }
}
