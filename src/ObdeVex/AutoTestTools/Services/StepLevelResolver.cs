/*
 * Turns a StepLevel setting into an integer step size through a rule table that the static
 * constructor builds once.
 */
using ObdeVex.AutoTestTools.Enums;
using ObdeVex.Common.Tools;

namespace ObdeVex.AutoTestTools.Services
{
    public class StepLevelResolver
    {
        private static readonly ValueResolver<int, StepLevel> resolver;
        static StepLevelResolver()
        {
            resolver = new ValueResolver<int, StepLevel>();
            // db5 gives 5 and db10 gives 10.
            resolver.Register(5)
            .AddRule(r => r == StepLevel.db5);
            resolver.Register(10)
            .AddRule(r => r == StepLevel.db10);
        }

        public static int Resolve(StepLevel sl)
        {
            // Rules are plain equality tests, so the order of registration does not change which
            // size a StepLevel gets.
            return resolver.ResolveFirstMatch(sl);
        }
    }
}
