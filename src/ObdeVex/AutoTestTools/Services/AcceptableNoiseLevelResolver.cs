/*
 * Converts between a double noise limit and an AcceptableNoiseLevels value through two static
 * ValueResolver tables that the static constructor fills once, before either public method can
 * run. Each table entry pairs one result with a single rule over the input, and each public method
 * asks its table for a match and falls back when none is found. In each table the rules test
 * equality against distinct values or infinity, so no input can satisfy two of them, and
 * registration order does not change the result. Levels 40 to 90 round-trip through both tables.
 */
using ObdeVex.AutoTestTools.Enums;
using ObdeVex.Common.Tools;

namespace ObdeVex.AutoTestTools.Services
{
    /// <summary>
    /// Maps between the fixed noise-limit values and the enum, in both directions.
    /// </summary>
    public class AcceptableNoiseLevelResolver
    {

        /// <summary>
        /// GetValue reads this table: its results are doubles and its rules test the enum, so it
        /// turns a level into its number.
        /// </summary>
        static ValueResolver<double, AcceptableNoiseLevels> acceptableNoiseLevelToValueResolver;
        /// <summary>
        /// GetAcceptableNoiseLevel reads this table: its results are enum levels and its rules test
        /// a double.
        /// </summary>
        static ValueResolver<AcceptableNoiseLevels, double> valueToAcceptableNoiseLevelResolver;

        /// <summary>
        /// A new level needs an entry in both tables; with only one, GetValue returns NaN for it or
        /// GetAcceptableNoiseLevel returns Off for its number.
        /// </summary>
        static AcceptableNoiseLevelResolver()
        {
            valueToAcceptableNoiseLevelResolver = new ValueResolver<AcceptableNoiseLevels, double>();
            // Only exact matches from 40 to 90 in steps of 5 resolve. Values in between, such as
            // 42, do not.
            valueToAcceptableNoiseLevelResolver.Register(AcceptableNoiseLevels.Level40)
                .AddRule(d => d == 40d);
            // The comparison is exact, so a number from arithmetic that lands at 44.999 rather
            // than 45 also falls back to Off.
            valueToAcceptableNoiseLevelResolver.Register(AcceptableNoiseLevels.Level45)
                .AddRule(d => d == 45d);
            valueToAcceptableNoiseLevelResolver.Register(AcceptableNoiseLevels.Level50)
                .AddRule(d => d == 50d);
            valueToAcceptableNoiseLevelResolver.Register(AcceptableNoiseLevels.Level55)
                .AddRule(d => d == 55d);
            valueToAcceptableNoiseLevelResolver.Register(AcceptableNoiseLevels.Level60)
                .AddRule(d => d == 60d);
            valueToAcceptableNoiseLevelResolver.Register(AcceptableNoiseLevels.Level65)
                .AddRule(d => d == 65d);
            valueToAcceptableNoiseLevelResolver.Register(AcceptableNoiseLevels.Level70)
                .AddRule(d => d == 70d);
            valueToAcceptableNoiseLevelResolver.Register(AcceptableNoiseLevels.Level75)
                .AddRule(d => d == 75d);
            valueToAcceptableNoiseLevelResolver.Register(AcceptableNoiseLevels.Level80)
                .AddRule(d => d == 80d);
            valueToAcceptableNoiseLevelResolver.Register(AcceptableNoiseLevels.Level85)
                .AddRule(d => d == 85d);
            valueToAcceptableNoiseLevelResolver.Register(AcceptableNoiseLevels.Level90)
                .AddRule(d => d == 90d);
            // Both positive and negative infinity map to Off.
            valueToAcceptableNoiseLevelResolver.Register(AcceptableNoiseLevels.Off)
                .AddRule(d => double.IsInfinity(d));


            // Each rule here compares with one enum member, so a level gets exactly one number.
            acceptableNoiseLevelToValueResolver = new ValueResolver<double, AcceptableNoiseLevels>();
            acceptableNoiseLevelToValueResolver.Register(40d)
                .AddRule(a => a == AcceptableNoiseLevels.Level40);
            acceptableNoiseLevelToValueResolver.Register(45d)
                .AddRule(a => a == AcceptableNoiseLevels.Level45);
            acceptableNoiseLevelToValueResolver.Register(50d)
                .AddRule(a => a == AcceptableNoiseLevels.Level50);
            acceptableNoiseLevelToValueResolver.Register(55d)
                .AddRule(a => a == AcceptableNoiseLevels.Level55);
            acceptableNoiseLevelToValueResolver.Register(60d)
                .AddRule(a => a == AcceptableNoiseLevels.Level60);
            acceptableNoiseLevelToValueResolver.Register(65d)
                .AddRule(a => a == AcceptableNoiseLevels.Level65);
            acceptableNoiseLevelToValueResolver.Register(70d)
               .AddRule(a => a == AcceptableNoiseLevels.Level70);
            acceptableNoiseLevelToValueResolver.Register(75d)
                .AddRule(a => a == AcceptableNoiseLevels.Level75);
            acceptableNoiseLevelToValueResolver.Register(80d)
               .AddRule(a => a == AcceptableNoiseLevels.Level80);
            acceptableNoiseLevelToValueResolver.Register(85d)
                .AddRule(a => a == AcceptableNoiseLevels.Level85);
            acceptableNoiseLevelToValueResolver.Register(90d)
                .AddRule(a => a == AcceptableNoiseLevels.Level90);
            // Off maps back to positive infinity, so Off round-trips.
            acceptableNoiseLevelToValueResolver.Register(double.PositiveInfinity)
                .AddRule(a => a == AcceptableNoiseLevels.Off);
        }

        /// <summary>
        /// For example, 55 resolves to Level55, negative infinity resolves to Off by rule, and 57
        /// reaches Off through the fallback.
        /// </summary>
        public static AcceptableNoiseLevels GetAcceptableNoiseLevel(double source)
        {
            AcceptableNoiseLevels result;
            if (valueToAcceptableNoiseLevelResolver.TryResolveFirstMatch(source, out result))
                return result;
            // Any value that does not resolve, including NaN, falls back to Off.
            return AcceptableNoiseLevels.Off;
        }

        /// <summary>
        /// For example, Level70 gives 70, and Off gives positive infinity, which
        /// GetAcceptableNoiseLevel turns back into Off.
        /// </summary>
        public static double GetValue(AcceptableNoiseLevels source)
        {
            double result;
            if (acceptableNoiseLevelToValueResolver.TryResolveFirstMatch(source, out result))
                return result;
            // An unmapped enum value yields NaN, which callers must check.
            return double.NaN;
        }
    }
}
