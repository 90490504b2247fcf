/*
 * Converts between ResetTimeOption values and second counts (0, 30, 60, 120, 180, 300) using two
 * lookup tables, one per direction, filled once in the static constructor. Each Resolve asks its
 * table for the first matching rule and falls back to the ThirtySeconds value when the lookup
 * throws.
 */
using System;
using ObdeVex.Common.Tools;

namespace ObdeVex.Modules.Kiosk.Enums
{
    public static class ResetTimeResolver
    {
   
        /// <summary>
        /// Maps an option to its seconds. Each registered short carries one rule that tests for a
        /// single option.
        /// </summary>
        private static readonly ValueResolver<short, ResetTimeOption> resolverToShort = new ValueResolver<short, ResetTimeOption>();
        /// <summary>
        /// The reverse table must mirror resolverToShort, so that 120 resolves to
        /// HunderedTwentySeconds and that option resolves back to 120.
        /// </summary>
        private static readonly ValueResolver<ResetTimeOption, short> resolverToOption = new ValueResolver<ResetTimeOption, short>();

        /// <summary>
        /// A new option needs an entry in both tables. Otherwise one direction ends at the default
        /// or fallback result.
        /// </summary>
        static ResetTimeResolver()
        {
            resolverToShort.Register(0).AddRule(option => option == ResetTimeOption.Off);
            resolverToShort.Register(30).AddRule(option => option == ResetTimeOption.ThirtySeconds);
            resolverToShort.Register(60).AddRule(option => option == ResetTimeOption.SixtySeconds);
            resolverToShort.Register(120).AddRule(option => option == ResetTimeOption.HunderedTwentySeconds);
            resolverToShort.Register(180).AddRule(option => option == ResetTimeOption.HunderedEightySeconds);
            resolverToShort.Register(300).AddRule(option => option == ResetTimeOption.ThreeHunderedSeconds);

            resolverToOption.Register(ResetTimeOption.Off).AddRule(time => time == 0);
            resolverToOption.Register(ResetTimeOption.ThirtySeconds).AddRule(time => time == 30);
            resolverToOption.Register(ResetTimeOption.SixtySeconds).AddRule(time => time == 60);
            resolverToOption.Register(ResetTimeOption.HunderedTwentySeconds).AddRule(time => time == 120);
            resolverToOption.Register(ResetTimeOption.HunderedEightySeconds).AddRule(time => time == 180);
            resolverToOption.Register(ResetTimeOption.ThreeHunderedSeconds).AddRule(time => time == 300);
        }
        
        /// <summary>
        /// A failed lookup ends in the catch branch and returns the seconds for ThirtySeconds (30).
        /// If TryResolveFirstMatch returns false without throwing, the result is default(short), which is 0
        /// and means Off.
        /// </summary>
        public static short Resolve(ResetTimeOption option)
        {
            try
            {
                resolverToShort.TryResolveFirstMatch(option, out short result);
                return result;
            }
            catch (Exception)
            {
                return Resolve(ResetTimeOption.ThirtySeconds);
            }
        }
        
        public static ResetTimeOption Resolve(short time)
        {
            try
            {
                // A time that no rule matches, such as 45, leaves result at
                // default(ResetTimeOption), the enum's zero value, unless the lookup throws.
                resolverToOption.TryResolveFirstMatch(time, out ResetTimeOption result);
                return result;
            }
            catch (Exception)
            {
                return ResetTimeOption.ThirtySeconds;
            }
        }
    }
}
