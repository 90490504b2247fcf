/*
 * Detects a shift in hearing from a patient's baseline to the current test for each ear,
 * optionally corrected for age using gender tables. categoriseTest first rules out cases that need
 * no verdict or cannot be judged. It then wraps each ear's baseline test in a Record and compares
 * it with the current record. For each ear with complete data in both, the change in the summed
 * readings, less any age correction, is divided by three and flagged at 10 or more. The two ear
 * flags become one labelled result, and a non-empty result is tagged with a categorisation type
 * derived from the two flags.
 */
using System;
using ObdeVex.Domain;
using SELDAVEX.Common.DatabaseInterface;
using Gender = ObdeVex.Domain.Gender;

namespace ObdeVex.Model.Audiometry.Categorisation {
    public class STSCategoriser : CategoriserBase, ICategoriser {
        /// <summary>
        /// Chooses which pair of baselines is fetched and, together with doAgeCorrection, sets the
        /// reporting group and the categorisation type.
        /// </summary>
        private readonly bool baselineEmploymentRelative;
        private readonly AudiogramParser parser;
        private readonly bool doAgeCorrection;

        /// <summary>
        /// Female age-correction rows, 41 of them, indexed by age minus 20 in getAgeOffset; each
        /// row has five entries, but only entries 1 to 3 feed the correction.
        /// </summary>
        private static readonly int[][] age_correction_female = new[] {
            new[] {7, 4, 3, 3, 6},
            new[] {7, 4, 4, 3, 6},
            new[] {7, 4, 4, 4, 6},
            new[] {7, 5, 4, 4, 7},
            new[] {7, 5, 4, 4, 7},
            new[] {8, 5, 4, 4, 7},
            new[] {8, 5, 5, 4, 8},
            new[] {8, 5, 5, 5, 8},
            new[] {8, 5, 5, 5, 8},
            new[] {8, 5, 5, 5, 9},
            new[] {8, 6, 5, 5, 9},
            new[] {8, 6, 6, 5, 9},
            new[] {9, 6, 6, 6, 10},
            new[] {9, 6, 6, 6, 10},
            new[] {9, 6, 6, 6, 10},
            new[] {9, 6, 7, 7, 11},
            new[] {9, 7, 7, 7, 11},
            new[] {9, 7, 7, 7, 12},
            new[] {10, 7, 7, 7, 12},
            new[] {10, 7, 8, 8, 12},
            new[] {10, 7, 8, 8, 13},
            new[] {10, 8, 8, 8, 13},
            new[] {10, 8, 9, 9, 13},
            new[] {11, 8, 9, 9, 14},
            new[] {11, 8, 9, 9, 14},
            new[] {11, 8, 10, 10, 15},
            new[] {11, 9, 10, 10, 15},
            new[] {11, 9, 10, 11, 16},
            new[] {12, 9, 11, 11, 16},
            new[] {12, 9, 11, 11, 16},
            new[] {12, 10, 11, 12, 17},
            new[] {12, 10, 12, 12, 17},
            new[] {12, 10, 12, 13, 18},
            new[] {13, 10, 13, 13, 18},
            new[] {13, 11, 13, 14, 19},
            new[] {13, 11, 14, 14, 19},
            new[] {13, 11, 14, 15, 20},
            new[] {13, 11, 15, 15, 20},
            new[] {14, 12, 15, 16, 21},
            new[] {14, 12, 16, 16, 21},
            new[] {14, 12, 16, 17, 22}
        };

        /// <summary>
        /// Male table with the same shape and indexing as the female one; getAgeOffset uses it only
        /// for Gender.Male.
        /// </summary>
        private static readonly int[][] age_correction_male = new[] {
                                                                        new[] {5, 3, 4, 5, 8},
                                                                        new[] {5, 3, 4, 5, 8},
                                                                        new[] {5, 3, 4, 5, 8},
                                                                        new[] {5, 3, 4, 6, 9},
                                                                        new[] {5, 3, 5, 6, 9},
                                                                        new[] {5, 3, 5, 7, 10},
                                                                        new[] {5, 4, 5, 7, 10},
                                                                        new[] {5, 4, 6, 7, 11},
                                                                        new[] {6, 4, 6, 8, 11},
                                                                        new[] {6, 4, 6, 8, 12},
                                                                        new[] {6, 4, 6, 9, 12},
                                                                        new[] {6, 4, 7, 9, 13},
                                                                        new[] {6, 5, 7, 10, 14},
                                                                        new[] {6, 5, 7, 10, 14},
                                                                        new[] {6, 5, 8, 11, 15},
                                                                        new[] {7, 5, 8, 11, 15},
                                                                        new[] {7, 5, 9, 12, 16},
                                                                        new[] {7, 6, 9, 12, 17},
                                                                        new[] {7, 6, 9, 13, 17},
                                                                        new[] {7, 6, 10, 14, 18},
                                                                        new[] {7, 6, 10, 14, 19},
                                                                        new[] {7, 6, 10, 14, 20},
                                                                        new[] {8, 7, 11, 16, 20},
                                                                        new[] {8, 7, 12, 16, 21},
                                                                        new[] {8, 7, 12, 17, 22},
                                                                        new[] {8, 7, 13, 18, 23},
                                                                        new[] {8, 8, 13, 19, 24},
                                                                        new[] {8, 8, 14, 19, 24},
                                                                        new[] {9, 8, 14, 20, 25},
                                                                        new[] {9, 9, 15, 21, 26},
                                                                        new[] {9, 9, 16, 22, 27},
                                                                        new[] {9, 9, 16, 23, 28},
                                                                        new[] {9, 10, 17, 24, 29},
                                                                        new[] {9, 10, 18, 25, 30},
                                                                        new[] {10, 10, 18, 26, 31},
                                                                        new[] {10, 11, 19, 27, 32},
                                                                        new[] {10, 11, 20, 28, 34},
                                                                        new[] {10, 11, 21, 29, 35},
                                                                        new[] {10, 12, 22, 31, 36},
                                                                        new[] {11, 12, 22, 32, 37},
                                                                        new[] {11, 13, 23, 33, 38}
                                                                    };

        public STSCategoriser(bool doAgeCorrection, bool baselineEmploymentRelative, AudiogramParser parser) {
            this.doAgeCorrection = doAgeCorrection;
            this.baselineEmploymentRelative = baselineEmploymentRelative;
            this.parser = parser;
            no_data_marker = "-Data Incomplete";
        }

        /// <summary>
        /// Uses the OSHA mapping, so this categoriser reports under the same group as an
        /// OSHACategoriser built with the same flags.
        /// </summary>
        public override CategorisationGroup CategorisationGroup => OSHACategoriser.GetCategorisationGroup( doAgeCorrection, baselineEmploymentRelative );

        #region ICategoriser Members

        public CategorisationResult categoriseTest(IRecordSelection rec) {
            // Baselines come from the selection, which fetches them once per flag value and then
            // reuses them.
            var baseline = rec.Baseline( baselineEmploymentRelative );

            ITest l = baseline.Left;
            ITest r = baseline.Right;

            // A missing baseline on either ear yields an empty result rather than a partial one.
            if (l == null || r == null) return new CategorisationResult( CategorisationGroup, "" );

            // When the current test is one of the baselines there is nothing to compare, so the
            // result is empty.
            if (rec.Current.Test.Equals( l ) || rec.Current.Test.Equals( r ))
                return new CategorisationResult( CategorisationGroup, "" );

            // If either baseline session was created after the current session, the test predates
            // its baseline and gets a fixed label with no per-ear verdict.
            if (l.Session.CreateDate > rec.Current.Test.Session.CreateDate ||
                r.Session.CreateDate > rec.Current.Test.Session.CreateDate)
                return new CategorisationResult( CategorisationGroup, "STS: Pre B/line" );

            // Gender matters only with age correction, since it selects the correction table.
            if (doAgeCorrection &&
                rec.Patient.Gender != Gender.Male &&
                rec.Patient.Gender != Gender.Female)
                return new CategorisationResult( CategorisationGroup, "STS: No Gender" );

            // The DOB check runs even without age correction, because getAgeOffset is called for
            // all three records in every case.
            if (!rec.Patient.DOB.HasValue)
                return new CategorisationResult( CategorisationGroup, "STS: No DOB" );

            var categorisationResult = categoriseTest( rec, l, r );
            // The type starts at 8 and adds 1 for age correction and 2 for employment-relative
            // baselines, giving 8 to 11; with both flags set it is 11.
            if (categorisationResult.Category.Length > 0) {
                var categorisationType = 8;
                if (doAgeCorrection) categorisationType += 1;
                if (baselineEmploymentRelative) categorisationType += 2;
                categorisationResult.Categorisations.Add(
                    new Domain.Categorisation {
                                                  CategorisationType = categorisationType,
                                                  CategorisationValue = 1
                                              } );
            }

            return categorisationResult;
        }

        /// <summary>
        /// This overload takes no baselines and always returns an empty result.
        /// </summary>
        public CategorisationResult categoriseTest(IRecord rec) {
            return new CategorisationResult( CategorisationGroup, "" );
        }

        #endregion

        #region CategoriseserBase Members

        /// <summary>
        /// Same combining rules as NIHLCategoriser, but the prefix is STS or STS+ and the group
        /// follows this instance's flags.
        /// </summary>
        public override CategorisationResult categorise(bool? l, bool? r) {
            if (Equals( l, r )) {
                return l == false
                           ? new CategorisationResult( CategorisationGroup, "" )
                           : new CategorisationResult( CategorisationGroup, getCategoryType() + ": " + cat( "B", l ) );
            }
            var ls = cat( "L", l );
            var rs = cat( "R", r );

            if (ls != String.Empty) ls = getCategoryType() + ": " + ls;
            if (rs != String.Empty) rs = getCategoryType() + ": " + rs;

            var result = join( ls, rs );

            return result.Length == 0
                       ? new CategorisationResult( CategorisationGroup, "" )
                       : new CategorisationResult( CategorisationGroup, result );
        }

        #endregion

        /// <summary>
        /// Each baseline test is wrapped with the current patient so the same sum and completeness
        /// helpers work on it; results hold the left flag, then the right.
        /// </summary>
        private CategorisationResult categoriseTest(IRecordSelection rec, ITest l, ITest r) {
            IRecord left_base = new Record( rec.Patient, l );
            IRecord right_base = new Record( rec.Patient, r );

            var results = categoriseTestInternal( rec, left_base, right_base, doAgeCorrection );

            return categorise( results[0], results[1] );
        }

        /// <summary>
        /// The left and right baselines can be different tests with different dates, so each ear
        /// gets its own offset row.
        /// </summary>
        private bool?[] categoriseTestInternal(IRecordSelection rec, IRecord l, IRecord r, bool ageCorrection) {
            var p = rec.Patient;

            var left_base_age_offset = getAgeOffset( p, l );
            var right_base_age_offset = getAgeOffset( p, r );
            var test_age_offset = getAgeOffset( p, rec.Current );
            var current_l_offseted = new int[5];
            var current_r_offseted = new int[5];
            // Each entry is the table's growth between the baseline age and the test age. Example:
            // a male aged 30 at baseline (row 10) and 40 at test (row 20) gives differences of 2,
            // 4 and 5 in entries 1 to 3.
            for (var i = 0; i < 5; i++) {
                current_l_offseted[i] = test_age_offset[i] - left_base_age_offset[i];
                current_r_offseted[i] = test_age_offset[i] - right_base_age_offset[i];
            }
            var left_age_correction = 0f;
            var right_age_correction = 0f;
            // The correction sums entries 1 to 3 only, which is 11 in the example above; without
            // age correction it stays 0.
            if (ageCorrection) {
                left_age_correction = current_l_offseted[1]
                                        + current_l_offseted[2]
                                        + current_l_offseted[3];

                right_age_correction = current_r_offseted[1]
                                        + current_r_offseted[2]
                                        + current_r_offseted[3];
            }

            bool? ldiff = null;
            bool? rdiff = null;

            // An ear is judged only when both the current test and that ear's baseline are
            // complete; otherwise its flag stays null.
            if (dataComplete( Ear.Left, rec.Current.AudiometryTest ) && dataComplete( Ear.Left, l.AudiometryTest )) {
                var sl = getSum( Ear.Left, rec.Current ) - getSum( Ear.Left, l );
                // The float correction keeps the division from truncating. Example: sums rising by
                // 36 with a correction of 11 give 25 / 3, about 8.3, so no shift; without
                // correction, 36 / 3 = 12 flags the ear.
                ldiff = (sl - left_age_correction)/3 >= 10;
            }

            if (dataComplete( Ear.Right, rec.Current.AudiometryTest ) && dataComplete( Ear.Right, r.AudiometryTest )) {
                var sr = getSum( Ear.Right, rec.Current ) - getSum( Ear.Right, r );
                rdiff = (sr - right_age_correction)/3 >= 10;
            }

            return new[] {ldiff, rdiff};
        }

        private int[] getAgeOffset(Domain.Patient patient, IRecord test) {
            // Any gender other than Male reads the female table; with age correction on, that case
            // was already stopped earlier.
            var correctionMatrix = patient.Gender == Gender.Male ? age_correction_male : age_correction_female;
            // Age is taken at the test session's creation date rather than today, so the row
            // follows when the test was done.
            DateTime testDate = test.Test.Session.CreateDate;

            //We are assuming that the audiogram table increases the age correction starting with the age 20.
            //(I.E: for patient with age 27, his age_correction is given by correctionMatrix[7])
            int age = patient.GetAge( testDate ) - 20;
            // For example, age 17 uses row 0 and age 75 uses row 40, the last of 41.
            if (age < 0) // Age less than 20 is not supported.
                age = 0;

            if (age >= correctionMatrix.Length)
                age = correctionMatrix.Length - 1; // Ages past the end of the table use its last row.

            return correctionMatrix[age];
        }

        /// <summary>
        /// The plus sign marks age-corrected results in the category text.
        /// </summary>
        public override String getCategoryType() {
            if (doAgeCorrection) return "STS+";
            return "STS";
        }
    }
}
