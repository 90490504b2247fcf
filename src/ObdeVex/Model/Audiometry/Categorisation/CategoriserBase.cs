/*
 * Shared helpers for categorisers that answer yes, no or unknown per ear. categorise turns the
 * left and right answers into text prefixed by the subclass's category type. The protected helpers
 * check and sum one ear's 2000, 3000 and 4000 Hz readings.
 */
using ObdeVex.Model.Audiometry.Extensions;
using ObdeVex.Domain;

namespace ObdeVex.Model.Audiometry.Categorisation
{
    public abstract class CategoriserBase
    {
        protected string no_data_marker = "?";
        public abstract CategorisationGroup CategorisationGroup { get; }
        public abstract string getCategoryType();

        /// <summary>
        /// For l true and r null the text is "type:L, R?". When both are false the category is
        /// empty, with no type prefix.
        /// </summary>
        public virtual CategorisationResult categorise(bool? l, bool? r)
        {
            string catL = cat("L", l);
            string catR = cat("R", r);

            string join = this.join(catL, catR);
            if (join.Length == 0) return new CategorisationResult(CategorisationGroup, "");
            return new CategorisationResult(CategorisationGroup, getCategoryType() + ":" + join);
        }

        protected string join(string catL, string catR)
        {
            string join = catL;
            if (catR.Length > 0)
            {
                if (catL.Length > 0) join += ", ";
                join += catR;
            }
            return join;
        }

        /// <summary>
        /// null gives the label with the "?" marker, true gives the bare label, and false gives
        /// nothing.
        /// </summary>
        protected string cat(string r, bool? r1)
        {
            if (r1 == null) return r + no_data_marker;
            if (r1 == true) return r;
            return "";
        }

        protected bool dataComplete(Ear ear, AudiometryTest test)
        {
            return test.HasFrequency(ear, 2000) && test.HasFrequency(ear, 3000) && test.HasFrequency(ear, 4000);
        }

        /// <summary>
        /// Reads the same three frequencies that dataComplete checks, on the record's
        /// AudiometryTest, with no check of its own.
        /// </summary>
        protected float getSum(Ear ear, IRecord rec)
        {
            float d2 = rec.AudiometryTest.GetReading(ear, 2000);
            float d3 = rec.AudiometryTest.GetReading(ear, 3000);
            float d4 = rec.AudiometryTest.GetReading(ear, 4000);
            return d2 + d3 + d4;
        }
    }
}
