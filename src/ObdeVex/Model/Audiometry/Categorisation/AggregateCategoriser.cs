/*
 * Merges several categorisers into one result under the subclass's group. Each added categoriser
 * runs in turn on the same record selection. Their Category texts are joined with single spaces in
 * the order they were added, and all their Categorisations entries are copied into one collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ObdeVex.Model.Audiometry.Categorisation
{
    public abstract class AggregateCategoriser : ICategoriser
    {
        private readonly IList categorisers = new ArrayList(5);

        public abstract CategorisationGroup CategorisationGroup
        {
            get;
        }

        public CategorisationResult categoriseTest(IRecordSelection rec)
        {
            CategorisationResult res = new CategorisationResult(CategorisationGroup, "");

            string cateinfo = "";
            try
            {
                for (int i = 0; i < categorisers.Count; i++)
                {
                    if (i > 0) cateinfo += " ";
                    CategorisationResult temp = ((ICategoriser)categorisers[i]).categoriseTest(rec);
                    cateinfo += temp.Category;
                    foreach (Domain.Categorisation s in temp.Categorisations)
                    {
                        res.Categorisations.Add(s);
                    }
                }
            }
            catch (Exception)
            {
                // An exception from any categoriser stops the loop, so later categorisers are
                // skipped. The text and Categorisations gathered so far are kept, and the text is
                // prefixed with "Error; ".
                cateinfo = "Error; " + cateinfo;
            }
            // Trim removes only the outer spaces, so an empty Category in the middle still leaves
            // a double space; "A", "" and "B" give "A  B".
            res.Category = cateinfo.Trim();
            return res;
        }

        public void addCategoriser(ICategoriser categoriser) { categorisers.Add(categoriser); }

        public string getCategoryType()
        {
            return "Aggregate";
        }
    }
}
