/*
 * Bundles the NIHL and STS categorisers and reports under one of four fixed groups, picked by the
 * age-correction and employment-relative flags. OSHAGroup itself is the group NIHL results use,
 * whatever the flags.
 */
using System;

namespace ObdeVex.Model.Audiometry.Categorisation {
    public class OSHACategoriser : AggregateCategoriser {
        public static CategorisationGroup OSHAGroup = new CategorisationGroup( new Guid( "13B4CE93-B114-4D03-8C85-1036C33F6A58" ), "OSHA" );

        public static CategorisationGroup OSHAGroup1 = new CategorisationGroup( new Guid( "782153FF-BDCA-4B8F-9836-B311697491DB" ), "OSHA1" );

        public static CategorisationGroup OSHAGroup2 = new CategorisationGroup( new Guid( "B19CAF5C-4262-40F1-A3F6-0812848A351E" ), "OSHA2" );

        public static CategorisationGroup OSHAGroup3 = new CategorisationGroup( new Guid( "9CEBEB13-24A0-439C-B5D4-E95847FBA93A" ), "OSHA3" );

        public static CategorisationGroup OSHAGroup4 = new CategorisationGroup( new Guid( "7A1770A0-B457-4B96-9C0D-8993EC8E8EBF" ), "OSHA4" );

        public OSHACategoriser(bool doAgeCorrection, bool employmentRelative, AudiogramParser audiogramParser) {
            addCategoriser( new NIHLCategoriser() );

            // The STS part gets the same two flags, so its group matches this one.
            var stsCategoriser = new STSCategoriser( doAgeCorrection, employmentRelative, audiogramParser );
            addCategoriser( stsCategoriser );

            CategorisationGroup = GetCategorisationGroup( doAgeCorrection, employmentRelative );
        }

        public override CategorisationGroup CategorisationGroup { get; }

        /// <summary>
        /// Both flags give OSHA1, age correction alone gives OSHA2, employment-relative alone gives
        /// OSHA3, and neither gives OSHA4; STSCategoriser uses the same mapping.
        /// </summary>
        public static CategorisationGroup GetCategorisationGroup(bool doAgeCorrection, bool baselineEmploymentRelative) {
            if (doAgeCorrection) {
                return baselineEmploymentRelative ? OSHAGroup1 : OSHAGroup2;
            }

            return baselineEmploymentRelative ? OSHAGroup3 : OSHAGroup4;
        }
    }
}
