using System;
using ObdeVex.Modules.Common.Enums;

namespace ObdeVex.Modules.Common.Tools
{
    /// <summary>
    /// Turns the pass levels of the auto-test settings into hearing levels in dB and back. The
    /// levels run from -10 dB (<see cref="PassingLevels.LevelMinus10"/>) to 70 dB in steps of 5.
    /// </summary>
    public static class PassLevelResolver
    {
        private const short LowestLevel = -10;
        private const short Step = 5;

        /// <summary>
        /// The level in dB; <see cref="PassingLevels.NoLimit"/> has none and throws.
        /// </summary>
        public static short Resolve(PassingLevels passingLevel)
        {
            if (passingLevel < PassingLevels.LevelMinus10 || passingLevel >= PassingLevels.NoLimit)
            {
                throw new ArgumentOutOfRangeException(nameof(passingLevel), passingLevel, "The pass level has no level in dB.");
            }

            return (short)(LowestLevel + Step * (int)passingLevel);
        }

        /// <summary>
        /// The pass level of a stored level; a level that is not enabled, or not one of the levels,
        /// is <see cref="PassingLevels.NoLimit"/>.
        /// </summary>
        public static PassingLevels Resolve(short level, bool isPassLevelEnabled)
        {
            if (!isPassLevelEnabled || (level - LowestLevel) % Step != 0)
            {
                return PassingLevels.NoLimit;
            }

            var passingLevel = (PassingLevels)((level - LowestLevel) / Step);
            return passingLevel >= PassingLevels.LevelMinus10 && passingLevel < PassingLevels.NoLimit
                ? passingLevel
                : PassingLevels.NoLimit;
        }
    }
}
