/*
 * Grades each ear's hearing from two sums of readings: 500+1000+2000 Hz and 3000+4000+6000 Hz.
 * Each sum is checked against a fixed ascending threshold table, and the result reports both ears
 * as "Left:H.. Right:H.." under the ARMY group. An ear whose readings cannot be read gives "?".
 * Only when both ears give "?" does the result become "Data incomplete".
 */
using ObdeVex.Common.Tools;
using ObdeVex.Domain;
using ObdeVex.Model.Audiometry.Extensions;
using System;

namespace ObdeVex.Model.Audiometry.Categorisation
{
    public class ArmyCategoriser : ICategoriser
    {
        public CategorisationGroup CategorisationGroup
        {
            get
            {
                // A new group object is built on each get, always with the same Guid and name.
                return new CategorisationGroup(new Guid("CE21DA2E-E986-462F-85B2-AA01A959060D"), "ARMY");
            }
        }

        /// <summary>
        /// Both tables must stay ascending, because the loop keeps the last index exceeded as the
        /// grade.
        /// </summary>
        private readonly float[] thresholdHigh = new[] { 45f, 123f, 210f };
        private readonly float[] thresholdLow = new[] { 45f, 84f, 150f };

        public CategorisationResult categoriseTest(IRecordSelection rec)
        {
            AudiometryTest test = rec.Current.AudiometryTest;

            string lCategory = getCategoryString(Ear.Left, test);
            string rCategory = getCategoryString(Ear.Right, test);

            if (lCategory == "?" && rCategory == "?")
            {
                return new CategorisationResult(CategorisationGroup, "Data incomplete");
            }

            return new CategorisationResult(CategorisationGroup, "Left:H" + lCategory + " Right:H" + rCategory);
        }


        protected string getCategoryString(Ear ear, AudiometryTest test)
        {
            try
            {
                float sumLow = test.GetReading(ear, 500)
                    + test.GetReading(ear, 1000)
                    + test.GetReading(ear, 2000);
                float sumHigh = test.GetReading(ear, 3000)
                    + test.GetReading(ear, 4000)
                    + test.GetReading(ear, 6000);

                int highCategory = 0;
                int lowCategory = 0;

                // Comparisons are strict, so a sum equal to a threshold does not reach it. For
                // example, sumLow 90 exceeds 45 and 84 but not 150, giving 2, while sumHigh 100
                // exceeds only 45, giving 1.
                for (int i = 0; i < 3; i++)
                {
                    if (sumLow > thresholdLow[i])
                    {
                        lowCategory = i + 1;
                    }
                    if (sumHigh > thresholdHigh[i])
                    {
                        highCategory = i + 1;
                    }
                }

                // The worse of the two grades plus one gives a value from 1 to 4; the example
                // above yields 3, and 4 is shown as "4/8".
                int category = (lowCategory > highCategory ? lowCategory : highCategory) + 1;

                if (category == 4)
                {
                    return "4/8";
                }
                return category.ToString();
            }
            catch (Exception)
            {
                // Any exception, such as a missing reading or a null test, marks only this ear as
                // "?" instead of failing the whole result.
                return "?";
            }
        }
    }
}
