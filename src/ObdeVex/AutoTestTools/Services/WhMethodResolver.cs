/*
 * Maps each WHTestMethod to a pair of total trials and required hits through a ValueResolver built
 * once in the static constructor.
 */
using ObdeVex.AutoTestTools.Enums;
using ObdeVex.Common.Tools;

namespace ObdeVex.AutoTestTools.Services
{
    public static class WhMethodResolver
    {
        private static readonly ValueResolver<(int totalRequired, int hitsRequired), WHTestMethod> resolver;
        static WhMethodResolver()
        {
            resolver = new ValueResolver<(int, int), WHTestMethod>();
            // TwoOfThree resolves to (3, 2) and ThreeOfFive to (5, 3), with the total first and
            // the hits second.
            resolver.Register((3, 2))
            .AddRule(r => r == WHTestMethod.TwoOfThree);
            resolver.Register((5, 3))
            .AddRule(r => r == WHTestMethod.ThreeOfFive);
        }

        public static (int totalRequired, int hitsRequired) Resolve(WHTestMethod wHTest)
        {
            return resolver.ResolveFirstMatch(wHTest);
        }
    }
}
