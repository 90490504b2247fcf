/*
 * Builds a combined French report from three sub-scores of the current audiogram: MP42, PAM and
 * IPA. Each is a mean of readings over set frequencies, taken across both ears or from the better
 * ear. FrenchCategoriser runs three shared static instances in that order and joins their texts
 * with "; ", and all of them report under the single FrenchGroup. A sub-score that meets a null
 * audiogram reports DATA_INCOMPLETE, and that marker then replaces the whole combined text.
 */
using System;
using ObdeVex.Model.Audiometry.Extensions;

namespace ObdeVex.Model.Audiometry.Categorisation {
    public class FrenchCategoriser : ICategoriser{

        private static readonly ICategoriser ipa = new IPACategoriser();
        private static readonly ICategoriser pam = new PAMCategoriser();
        private static readonly ICategoriser mp42 = new MP42Categoriser();

        public static string DATA_INCOMPLETE = "Donnees Incompletes";

        public static readonly CategorisationGroup FrenchGroup =  new CategorisationGroup(new Guid("E6B2C945-66E0-4D41-9CAB-F54F1CDA341D"),"French");

        public CategorisationResult categoriseTest(IRecordSelection rec){

            string result = mp42.categoriseTest(rec).Category;
            // MP42 yields an empty text below 35, and then no separator is added, giving
            // "PAM=45.0; IPA=52.3" rather than a leading "; ".
            if(result.Length > 0)result+="; ";
            result += pam.categoriseTest(rec)?.ToString() + "; " + ipa.categoriseTest(rec)?.ToString();

            // One incomplete part hides the others, since the result is then just the marker.
            if (result.IndexOf(DATA_INCOMPLETE) >= 0)return new CategorisationResult(CategorisationGroup, DATA_INCOMPLETE);

            return new CategorisationResult(CategorisationGroup,result);
        }

        public CategorisationGroup CategorisationGroup => FrenchGroup;
    }

    public class PAMCategoriser : ICategoriser
    {


        public CategorisationGroup CategorisationGroup => FrenchCategoriser.FrenchGroup;

        public CategorisationResult categoriseTest(IRecordSelection rec)
        {
            AudiometryTest test = rec.Current.AudiometryTest;
            try
            {
                // Takes each ear's mean of 2000 and 4000 Hz, then the mean of both ears. Left 30
                // and 50 give 40 and right 40 and 60 give 50, so PAM is 45 and shows as
                // "PAM=45.0".
                float PAM_l = (test.GetReading(Domain.Ear.Left, 2000) + test.GetReading(Domain.Ear.Left, 4000)) / 2f;
                float PAM_r = (test.GetReading(Domain.Ear.Right, 2000) + test.GetReading(Domain.Ear.Right, 4000)) / 2f;

                float PAM = (PAM_l + PAM_r) / 2f;

                if (PAM >= 100f) return new CategorisationResult(CategorisationGroup, "PAM=>100");

                // F01 formats one decimal place using the current culture's decimal separator.
                return new CategorisationResult(CategorisationGroup, "PAM=" + PAM.ToString("F01"));
            }
            catch (NullReferenceException)
            {
                return new CategorisationResult(CategorisationGroup, FrenchCategoriser.DATA_INCOMPLETE);
            }
        }

        public string getCategoryType()
        {
            return "PAM";
        }
    }

    public class IPACategoriser : ICategoriser
    { 
        public CategorisationResult categoriseTest(IRecordSelection rec)
        {
            AudiometryTest test = rec.Current.AudiometryTest;
            try
            { 
            // Same scheme as PAM, but over 3000, 4000 and 6000 Hz, with three readings per ear.
            float IPA_l = (test.GetReading(Domain.Ear.Left, 3000) + test.GetReading(Domain.Ear.Left, 4000) + test.GetReading(Domain.Ear.Left, 6000)) / 3f;
            float IPA_r = (test.GetReading(Domain.Ear.Right, 3000) + test.GetReading(Domain.Ear.Right, 4000) + test.GetReading(Domain.Ear.Right, 6000)) / 3f;

            float IPA = (IPA_l + IPA_r) / 2f;

                if (IPA >= 100f) return new CategorisationResult(CategorisationGroup, "IPA=>100");

                return new CategorisationResult(CategorisationGroup, "IPA=" + IPA.ToString("F01"));
            }
            catch (NullReferenceException)
            {
                return new CategorisationResult(CategorisationGroup, FrenchCategoriser.DATA_INCOMPLETE);
            }
        }

        public CategorisationGroup CategorisationGroup => FrenchCategoriser.FrenchGroup;

        public string getCategoryType()
        {
            return "PAM";
        }
    }

    public class MP42Categoriser : ICategoriser
    {
        public CategorisationResult categoriseTest(IRecordSelection rec)
        {
            AudiometryTest test = rec.Current.AudiometryTest;
           try
            {
            // Four-frequency mean per ear over 500, 1000, 2000 and 4000 Hz.
            float MP42_l = (
                test.GetReading(Domain.Ear.Left, 500) +
                test.GetReading(Domain.Ear.Left, 1000) +
                test.GetReading(Domain.Ear.Left, 2000) +
                test.GetReading(Domain.Ear.Left, 4000) ) / 4f;
            float MP42_r = (
                test.GetReading(Domain.Ear.Right, 500) +
                test.GetReading(Domain.Ear.Right, 1000) +
                test.GetReading(Domain.Ear.Right, 2000) +
                test.GetReading(Domain.Ear.Right, 4000)) / 4f;

            // get the lowest of the two
            float MP42 = MP42_l<MP42_r?MP42_l:MP42_r;
                
                // Scores of 100 and above are capped in the text, and scores from 35 up are shown
                // to one decimal. Lower scores fall through to an empty result; ear means 40 and
                // 30 give 30, so the text is empty.
                if (MP42 >= 100f) return new CategorisationResult(CategorisationGroup, "MP42=>100");
                if (MP42 >= 35f) return new CategorisationResult(CategorisationGroup, "MP42="+MP42.ToString("F01"));
            }
            catch (NullReferenceException)
            {
                return new CategorisationResult(CategorisationGroup, FrenchCategoriser.DATA_INCOMPLETE);
            }
            return new CategorisationResult(CategorisationGroup, "");
            
        }

        public CategorisationGroup CategorisationGroup => FrenchCategoriser.FrenchGroup;

        public string getCategoryType()
        {
            return "MP42";
        }
    }
}
