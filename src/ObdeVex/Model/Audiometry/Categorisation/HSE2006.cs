/*
 * Applies the HSE2006 scheme to an audiogram and yields a text plus typed Categorisation entries.
 * AudiogramCategoriser sums readings per ear over three frequency sets. The 1, 2, 3, 4 and 6 kHz
 * sum is graded 1 to 3 against age- and sex-banded warning and referral tables. The 3, 4 and 6 kHz
 * sum is compared with an earlier test within three years for category 4, and the 1 to 4 kHz sums
 * are compared between ears for U. HSEClass123, HSEClass4 and HSEClassU each carry one outcome,
 * print it with a trailing space so the parts concatenate, and produce an entry with their own
 * type number.
 */
using System;
using ObdeVex.Model.Audiometry.Extensions;
using ObdeVex.Domain;

namespace ObdeVex.Model.Audiometry.Categorisation
{
    public class HSE2006
    {

        public static CategorisationGroup Group = new CategorisationGroup(new Guid("6A7FF4C7-A07D-4C25-81C1-BC45342F5852"), "HSE2006");

    }




    public class HSEClass123
    {
        public int l = 0;
        public int r = 0;

        public int Max
        {
            get {
                if (l <= r) return r;
                return l;
            }
        }

        public Domain.Categorisation Categorisation
        {
            get
            {
                return new Domain.Categorisation { CategorisationType = 1, CategorisationValue = Max };
            }
        }

        public override string ToString()
        {
            // Equal grades print once with B for both ears, except grade 1, which prints plain.
            // Unequal grades list only ears above 1: l=1, r=3 gives "3R ", and l=2, r=3 gives "2L
            // 3R ".
            if (l==r){
                if (l == 1) return "1 ";
                return l.ToString() + "B ";
            }
            string val = "";
            if (l > 1) val += l.ToString() + "L ";
            if (r > 1) val += r.ToString() + "R ";

            return val;
        }
    }

    public class HSEClass4
    {
        /// <summary>
        /// Shared instance returned whenever no comparison with an earlier test can be made; it
        /// prints "4-no data " and its entry carries value 0.
        /// </summary>
        public static readonly HSEClass4 NODATA = new HSEClass4() { hasData=false };
        public bool hasData = false;

        public bool l = false;
        public bool r = false;



        public Domain.Categorisation Categorisation
        {
            get
            {
                // The entry is type 2, with value 4 when either ear shows the shift and 0
                // otherwise.
                return new Domain.Categorisation
                {
                    CategorisationType = 2,
                    CategorisationValue = (hasData && (l || r) ? 4 : 0)
                };
            }
        }

        public override string ToString()
        {
            if (!hasData) return "4-no data ";

            if (l)
            {
                if (r) return "4B ";
                return "4L ";
            }
            if (r) return "4R ";
            return "";
        }

    }

    public class HSEClassU
    {
        public Domain.Categorisation Categorisation
        {
            get
            {
                // U is recorded as a type 3 entry with value 1; an HSEClassU object exists only
                // when U applies.
                return new Domain.Categorisation
                {
                    CategorisationType = 3,
                    CategorisationValue = 1
                };
            }
        }

        public override string ToString()
        {
            return "U ";
        }
    }

    public class AudiogramCategoriser : ICategoriser
    {
        private static readonly int[] maleWarn = new[] { 51, 67, 82, 100, 121, 142, 165, 190, 217, 235 };
        private static readonly int[] maleRefer = new[] { 95, 113, 132, 154, 183, 211, 240, 269, 296, 311 };
        private static readonly int[] femaleWarn = new[] { 46, 55, 63, 71, 80, 93, 111, 131, 157, 175 };
        private static readonly int[] femaleRefer = new[] { 78, 91, 105, 119, 134, 153, 176, 204, 235, 255 };
        /// <summary>
        /// Column i of the four threshold tables applies from age ages[i] up to the next band, so
        /// ages must stay ascending for getThresholds.
        /// </summary>
        private static readonly int[] ages = new[] { 18, 25, 30, 35, 40, 45, 50, 55, 60, 65 };

        private static readonly uint[] levels1 = new[] { 1000u, 2000u, 3000u, 4000u, 6000u };
        private static readonly uint[] CATEGORY_4_LEVELS = new[] { 3000u, 4000u, 6000u };
        private static readonly uint[] levels3 = new[] { 1000u, 2000u, 3000u, 4000u };

        /// <summary>
        /// Index 0 feeds categories 1 to 3, index 1 feeds category 4 and index 2 feeds the U check,
        /// in the order getMainSum returns them.
        /// </summary>
        private static readonly uint[][] calcLevels = new[] { levels1, CATEGORY_4_LEVELS, levels3 };



        public CategorisationGroup CategorisationGroup
        {
            get
            {
                return HSE2006.Group;
            }
        }

        public CategorisationResult categoriseTest(IRecordSelection rec)
        {
            // The previous test is passed as null when the selection has no previous record.
            return categoriseTest(rec, rec.Patient, rec.Current.AudiometryTest, (rec.Previous != null) ? rec.Previous.AudiometryTest : null);
        }

        private CategorisationResult DataIncomplete(){
            CategorisationResult r = new CategorisationResult(CategorisationGroup, "Data Incomplete");
            r.Categorisations.Add(new Domain.Categorisation(){
               CategorisationType = 4,
               CategorisationValue =0
            });
            return r;
        }


        public CategorisationResult categoriseTest(IRecordSelection rec, Patient patient, AudiometryTest test, AudiometryTest prev)
        {
            // These checks sit before the try, so a missing date of birth or sex gets its own
            // result; "No sex chosen" carries no Categorisations entry.
            if (patient.DOB.HasValue == false) return DataIncomplete();

            if (patient.Gender != Gender.Male && patient.Gender != Gender.Female)
            {
                return new CategorisationResult(CategorisationGroup, "No sex chosen");
            }

            // Any exception here turns the whole result into DataIncomplete. That includes the
            // DataIncompleteException raised when the current test lacks a reading from any of the
            // three sets.
            try
            {

                HSEClass123 cat1 = getCategory123(patient, test);
                HSEClass4 cat2 = getCategory4(rec, patient, test, prev);
                HSEClassU catU = getCategoryU(test);

                // A patient under 18 with no usable earlier test might get "2L 3R 4-no data U Age
                // under 18"; CategorisationResult trims the trailing space.
                string resultString = cat1.ToString() + cat2.ToString();
                if (catU != null) resultString += catU.ToString();

                if (patient.GetAge(test.DateOfTest) < 18){
                    resultString += "Age under 18";
                }

                CategorisationResult res = new CategorisationResult(CategorisationGroup, resultString);
                res.Categorisations.Add(cat1.Categorisation);
                res.Categorisations.Add(cat2.Categorisation);
                if (catU != null) res.Categorisations.Add(catU.Categorisation);
                return res;
            }
            catch (Exception)
            {
                return DataIncomplete();
            }
        }



        private HSEClassU getCategoryU(AudiometryTest test)
        {
            float[][] sums = getMainSum(test);

            // Register as 'U' if difference btw both Ears is higher than 40dBA
            if (Math.Abs(sums[2][0] - sums[2][1]) > 40)
                return new HSEClassU();

           return null;
        }

        private HSEClass123 getCategory123(Patient patient, AudiometryTest test)
        {
            int age = patient.GetAge(test.DateOfTest);

            int[] thresholds = getThresholds(patient, age);

            float[][] mainSum = getMainSum(test);


            int catLeft = 1;
            int catRight = 1;


            // left ear
            if (mainSum[0][0] >= thresholds[0]) catLeft = 2;
            if (mainSum[0][0] >= thresholds[1]) catLeft = 3;

            // right ear
            if (mainSum[0][1] >= thresholds[0]) catRight = 2;
            if (mainSum[0][1] >= thresholds[1]) catRight = 3;

            return new HSEClass123
            {
                l = catLeft,
                r = catRight
            };
        }

        private HSEClass4 getCategory4(IRecordSelection rec, Patient patient, AudiometryTest test, AudiometryTest prev)
        {
            // Summed before the null checks, so a current test missing 3000, 4000 or 6000 Hz
            // throws even when there is no previous test.
            float[] Has4000 = sumLevels(test, CATEGORY_4_LEVELS);

            // Both the prev audiogram and the selection's Previous record are needed: the readings
            // come from prev, the dates from the records' sessions.
            if (prev == null) return HSEClass4.NODATA;

            bool cat4_l = false;
            bool cat4_r = false;

            IRecord curRec = rec.Current;
            IRecord prevRec = rec.Previous;

            if (prevRec == null) return HSEClass4.NODATA;
            DateTime curRecDate = curRec.Test.Session.CreateDate;
            DateTime prevRecDate = prevRec.Test.Session.CreateDate;

            // avoid going backwards in the records
            if (prevRecDate <= curRecDate)
            {
                // < 3 years ago
                if (Utils.yearsBetween(prevRecDate, curRecDate) < 3)
                {
                    // Reached only when the earlier session is not later than the current one and
                    // less than three years before it, as counted by Utils.yearsBetween.
                    try
                    {

                        float[] had4000 = sumLevels(prev, CATEGORY_4_LEVELS);
                        // An ear is flagged when its 3000+4000+6000 Hz sum rose by 30 or more, for
                        // example from 60 to 95.
                        if (Has4000[0] - had4000[0] >= 30) cat4_l = true;
                        if (Has4000[1] - had4000[1] >= 30) cat4_r = true;

                    }
                    catch (DataIncompleteException)
                    {
                        // Missing readings in the earlier test lose only category 4, not the whole
                        // result.
                        return HSEClass4.NODATA;
                    }

                    return new HSEClass4() { hasData=true, l = cat4_l, r = cat4_r };
                }
            }
            return HSEClass4.NODATA;
        }

        private int[] getThresholds(Patient patient, int age)
        {
            int ageIndex = 0;

            for (int i = 0; i < ages.Length; i++)
            {
                // Keeps the last band whose start is at or below the age, so 47 gives index 5;
                // ages below 18 also use index 0.
                if (age >= ages[i]) ageIndex = i;
            }
            int[] thresholds;
            if (patient.Gender == Gender.Male)
            {
                thresholds = new[] { maleWarn[ageIndex], maleRefer[ageIndex] };
            }
            else thresholds = new[] { femaleWarn[ageIndex], femaleRefer[ageIndex] };

            return thresholds;
        }



        /// <summary>
        /// Returns sums indexed by level set and then by ear, with ear 0 left and ear 1 right.
        /// </summary>
        protected float[][] getMainSum(AudiometryTest test)
        {
            float[][] mainSum = new float[calcLevels.Length][];
            for(int i=0;i<calcLevels.Length;i++)
            {
                mainSum[i] = sumLevels(test, calcLevels[i]);
            }
            return mainSum;
        }

        private float[] sumLevels(AudiometryTest test, uint[] thisLevels)
        {
            float[] sum = new float[2];

            for (int i = 0; i < thisLevels.Length; i++)
            {
                // 0 for left
                try
                {
                    sum[0] += test.GetReading(Ear.Left, thisLevels[i]);
                    // 1 for Right
                    sum[1] += test.GetReading(Ear.Right, thisLevels[i]);
                }
                catch (Exception)
                {
                    // Any failure reading either ear at any frequency becomes
                    // DataIncompleteException. getCategory4 treats that as missing earlier data,
                    // and categoriseTest treats it as incomplete data.
                    throw new DataIncompleteException();
                }
            }
            return sum;
        }

        public string getCategoryType()
        {
            return "HSE2006";
        }
    }
}
