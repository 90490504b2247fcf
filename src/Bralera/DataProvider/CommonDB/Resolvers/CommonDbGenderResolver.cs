/*
 * Maps gender values both ways between the CommonDB enum and this library's enum. It uses two
 * ValueResolver tables built once in the static constructor. Each table registers three results,
 * each with one rule: Female to Female, Male to Male, and Unknown to None. Each Resolve overload,
 * picked by argument type, returns the first registered result whose rule matches.
 */
using ObdeVex.Common.Tools;
using Bralera.DataProvider.Abstract;

namespace Bralera.DataProvider.CommonDB.Resolvers
{
    class CommonDbGenderResolver
    {
        /// <summary>
        /// Despite its name, this table turns a CommonDB value into this library's Gender; the
        /// second Resolve overload uses it.
        /// </summary>
        private static readonly ValueResolver<Gender, SELDAVEX.Common.DatabaseInterface.Gender> ResolverToCommonDb;
        /// <summary>
        /// Turns this library's Gender into the CommonDB value; the first Resolve overload uses it.
        /// </summary>
        private static readonly ValueResolver<SELDAVEX.Common.DatabaseInterface.Gender, Gender> ResolverToAmpliObdeVex;

        static CommonDbGenderResolver()
        {
            ResolverToCommonDb = new ValueResolver<Gender, SELDAVEX.Common.DatabaseInterface.Gender>();
            ResolverToCommonDb
                .Register(Gender.Female)
                .AddRule(t => t == SELDAVEX.Common.DatabaseInterface.Gender.Female);

            ResolverToCommonDb
                .Register(Gender.Male)
                .AddRule(t => t == SELDAVEX.Common.DatabaseInterface.Gender.Male);

            ResolverToCommonDb
                .Register(Gender.None)
                .AddRule(t => t == SELDAVEX.Common.DatabaseInterface.Gender.Unknown);

            ResolverToAmpliObdeVex = new ValueResolver<SELDAVEX.Common.DatabaseInterface.Gender, Gender>();
            ResolverToAmpliObdeVex
                .Register(SELDAVEX.Common.DatabaseInterface.Gender.Female)
                .AddRule(t => t == Gender.Female);

            ResolverToAmpliObdeVex
                .Register(SELDAVEX.Common.DatabaseInterface.Gender.Male)
                .AddRule(t => t == Gender.Male);

            ResolverToAmpliObdeVex
                .Register(SELDAVEX.Common.DatabaseInterface.Gender.Unknown)
                .AddRule(t => t == Gender.None);
        }

        public static SELDAVEX.Common.DatabaseInterface.Gender Resolve(Bralera.DataProvider.Gender gender)
        {
            return ResolverToAmpliObdeVex.ResolveFirstMatch(gender);
        }

        /// <summary>
        /// Example: CommonDB Unknown matches the rule registered under None, so None is returned.
        /// </summary>
        public static Bralera.DataProvider.Gender Resolve(SELDAVEX.Common.DatabaseInterface.Gender gender)
        {
            return ResolverToCommonDb.ResolveFirstMatch(gender);
        }
    }
}
