/*
 * Flags each ear whose summed readings, divided by three, reach 25, and labels the result under
 * the OSHA group. An ear is judged only when its data is complete; otherwise its flag stays null
 * and is passed to categorise as unknown.
 */
using System;
using ObdeVex.Domain;

namespace ObdeVex.Model.Audiometry.Categorisation {
    public class NIHLCategoriser : CategoriserBase, ICategoriser {
        public NIHLCategoriser() {
            no_data_marker = "-Data Incomplete";
        }

        public CategorisationResult categoriseTest(IRecordSelection rec) {
            bool? ldiff = null;
            bool? rdiff = null;

            if (dataComplete(Ear.Left, rec.Current.AudiometryTest)) {
                var s = getSum(Ear.Left, rec.Current);
                ldiff = s/3 >= 25;
            }

            if (dataComplete(Ear.Right, rec.Current.AudiometryTest)) {
                var s = getSum(Ear.Right, rec.Current);
                rdiff = s/3 >= 25;
            }

            // A non-empty category adds categorisation type 12 with value 1; an empty one adds
            // nothing.
            var result = categorise(ldiff, rdiff);
            if (result.Category.Length > 0)
                result.Categorisations.Add(new Domain.Categorisation {
                                                                               CategorisationType = 12,
                                                                               CategorisationValue = 1
                                                                           });
            return result;
        }

        public override CategorisationGroup CategorisationGroup => OSHACategoriser.OSHAGroup;

        public override CategorisationResult categorise(bool? l, bool? r) {
            // Equals on the boxed flags is true when both match, including when both are null.
            // Both false gives an empty result, and any other match reports the pair once with B.
            if (Equals( l, r )) {
                return l == false 
                    ? new CategorisationResult( CategorisationGroup, "" ) 
                    : new CategorisationResult( CategorisationGroup, getCategoryType() + ": " + cat("B", l ));
            }
            var ls = cat("L",l);
            var rs = cat("R",r);

            // Only non-empty ear parts get the NIHL prefix, so join sees empty strings for
            // unflagged ears.
            if (ls != String.Empty) ls = getCategoryType() + ": " + ls;
            if (rs != String.Empty) rs = getCategoryType() + ": " + rs;

            var result = join(ls,rs);

            return result.Length == 0 
                ? new CategorisationResult( CategorisationGroup, "" ) 
                : new CategorisationResult( CategorisationGroup, result );
        }

        public override String getCategoryType() {
            return "NIHL";
        }
    }
}
