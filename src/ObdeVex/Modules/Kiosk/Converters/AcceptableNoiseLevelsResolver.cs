/*
 * Converts between the AcceptableNoiseLevels enum and a decibel value held as a nullable short, in
 * both directions. Two lookup tables are built once in the static constructor: one maps each
 * member to its decibel number, the other maps a number back to a member. Inputs with no matching
 * rule raise ArgumentException, and a disabled noise check returns NA straight away.
 */
using System;
using ObdeVex.AutoTestTools.Enums;
using ObdeVex.Common.Tools;

namespace ObdeVex.Modules.Kiosk.Converters
{
    class AcceptableNoiseLevelsResolver
    {
        /// <summary>
        /// Maps an enum member to its decibel value: each Register call gives the result, and
        /// AddRule gives the input condition that selects it.
        /// </summary>
        private static readonly ValueResolver<short?, AcceptableNoiseLevels> resolverToInt =
            new ValueResolver<short?, AcceptableNoiseLevels>();

        /// <summary>
        /// Reverse table from decibel value to enum member, used by Resolve(short, bool).
        /// </summary>
        private static readonly ValueResolver<AcceptableNoiseLevels, short?> resolverToPassingLevels =
            new ValueResolver<AcceptableNoiseLevels, short?>();

        static AcceptableNoiseLevelsResolver()
        {
            // Members rise in 5 dB steps from 40 to 90; for example, Db55HearingAid45Db resolves
            // to 55, not to the 45 in its name.
            resolverToInt.Register(40)
                .AddRule(level => level == AcceptableNoiseLevels.Db40Default);

            resolverToInt.Register(45)
                .AddRule(level => level == AcceptableNoiseLevels.Db45HearingAid50Db);

            resolverToInt.Register(50)
                .AddRule(level => level == AcceptableNoiseLevels.Db50HearingAid30DbOr50Db);

            resolverToInt.Register(55)
                .AddRule(level => level == AcceptableNoiseLevels.Db55HearingAid45Db);

            resolverToInt.Register(60)
                .AddRule(level => level == AcceptableNoiseLevels.Db60HearingAid60DbOr65Db);

            resolverToInt.Register(65)
                .AddRule(level => level == AcceptableNoiseLevels.Db65HearingAid70Db);

            resolverToInt.Register(70)
                .AddRule(level => level == AcceptableNoiseLevels.Db70HearingAid75Db);

            resolverToInt.Register(75)
                .AddRule(level => level == AcceptableNoiseLevels.Db75HearingAid80DbOr85Db);

            resolverToInt.Register(80)
                .AddRule(level => level == AcceptableNoiseLevels.Db80HearingAid90DbOr95Db);

            resolverToInt.Register(85)
                .AddRule(level => level == AcceptableNoiseLevels.Db85HearingAid100Db);

            resolverToInt.Register(90)
                .AddRule(level => level == AcceptableNoiseLevels.Db90HearingAidUnlimited);

            // NA has no decibel level, so it resolves to null through a value factory.
            resolverToInt.Register(() => null)
                .AddRule(level => level == AcceptableNoiseLevels.NA);

            // Each number from 40 to 90 maps back to the member that the first table turns into
            // that same number, so a round trip keeps the value.
            resolverToPassingLevels.Register(AcceptableNoiseLevels.Db40Default)
                .AddRule(e => e == 40);

            resolverToPassingLevels.Register(AcceptableNoiseLevels.Db45HearingAid50Db)
                .AddRule(e => e == 45);

            resolverToPassingLevels.Register(AcceptableNoiseLevels.Db50HearingAid30DbOr50Db)
                .AddRule(e => e == 50);

            resolverToPassingLevels.Register(AcceptableNoiseLevels.Db55HearingAid45Db)
                .AddRule(e => e == 55);

            resolverToPassingLevels.Register(AcceptableNoiseLevels.Db60HearingAid60DbOr65Db)
                .AddRule(e => e == 60);

            resolverToPassingLevels.Register(AcceptableNoiseLevels.Db65HearingAid70Db)
                .AddRule(e => e == 65);

            resolverToPassingLevels.Register(AcceptableNoiseLevels.Db70HearingAid75Db)
                .AddRule(e => e == 70);

            resolverToPassingLevels.Register(AcceptableNoiseLevels.Db75HearingAid80DbOr85Db)
                .AddRule(e => e == 75);

            resolverToPassingLevels.Register(AcceptableNoiseLevels.Db80HearingAid90DbOr95Db)
                .AddRule(e => e == 80);

            resolverToPassingLevels.Register(AcceptableNoiseLevels.Db85HearingAid100Db)
                .AddRule(e => e == 85);

            resolverToPassingLevels.Register(AcceptableNoiseLevels.Db90HearingAidUnlimited)
                .AddRule(e => e == 90);

            resolverToPassingLevels.Register(AcceptableNoiseLevels.Db90HearingAidUnlimited)
                .AddRule(e => e == null);
        }

        /// <summary>
        /// Throws ArgumentException when noiseLevel has no rule, such as a value cast from an
        /// out-of-range integer.
        /// </summary>
        public static short? Resolve(AcceptableNoiseLevels noiseLevel)
        {
            if (resolverToInt.TryResolve(noiseLevel, out short? result))
            {
                return result;
            }

            throw new ArgumentException(nameof(noiseLevel));
        }

        internal static AcceptableNoiseLevels Resolve(short noiseLevel, bool isNoiseEnabled)
        {
            // When noise checking is off, the level is ignored, so even an unregistered number
            // such as 42 returns NA instead of throwing.
            if (isNoiseEnabled == false)
            {
                return AcceptableNoiseLevels.NA;
            }

            // For example, 70 yields Db70HearingAid75Db, while 72 falls off the 5 dB grid, matches
            // no rule and reaches the throw.
            if (resolverToPassingLevels.TryResolve(noiseLevel, out AcceptableNoiseLevels result))
            {
                return result;
            }

            throw new ArgumentException();
        }
    }
}
