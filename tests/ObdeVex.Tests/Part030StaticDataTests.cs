/*
 * Checks the HSE static tables and helpers. n age-interval end values divide ages into n + 1
 * bands, and every hearing-loss level table must hold one entry per band so a band index never
 * runs past its end. Ear aliases and enum descriptions are checked too.
 */
using Bralera.Audiometry.StaticData;
using ObdeVex.Common.Tools;
using Ear = ObdeVex.Domain.Ear;
using Xunit;

namespace ObdeVex.Tests
{
    public class Part030StaticDataTests
    {
        [Fact]
        public void HseTablesHaveOneLevelPerAgeBandAndEarsHaveAliases()
        {
            int bands = HseStaticData.CategorizationAgeIntervalsEndValues.Length + 1;
            Assert.Equal(bands, HseStaticData.MalesMildHearingLossLevels.Length);
            Assert.Equal(bands, HseStaticData.FemalesMildHearingLossLevels.Length);
            Assert.Equal(bands, HseStaticData.MalesSignificantHearingLossLevels.Length);
            Assert.Equal(bands, HseStaticData.FemalesSignificantHearingLossLevels.Length);

            Assert.Equal("L", HseStaticData.GetAliasForEar(Ear.Left));
            Assert.Equal("R", HseStaticData.GetAliasForEar(Ear.Right));
            Assert.Equal("B", HseStaticData.GetAliasForEar(Ear.Both));
            // A null ear gives an empty alias instead of throwing.
            Assert.Equal("", HseStaticData.GetAliasForEar(null));

            Assert.Equal("Refer", Utils.GetEnumDescriptionOrDefault(InstrumentVerificationResult.Refer));
            Assert.Equal("No wax", Utils.GetEnumDescriptionOrDefault(PreScreenWax.NoWax));
        }
    }
}
