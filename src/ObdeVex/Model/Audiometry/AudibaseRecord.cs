/*
 * Holds one exported audiometry row as properties, nearly all of them strings, and derives summary
 * flags from those values. Questions and Answers gather the fifty numbered question and answer
 * fields into arrays in numeric order, and HasQuestionnaire is built on Questions. HasAddress,
 * HasTest and HasQuestionnaire each test a group of fields against the empty string to tell
 * whether that group was filled in. The same partial class also serves as its own CsvHelper class
 * map, whose constructor ties each property to a column header.
 */
using System;
using System.Linq;

namespace ObdeVex.Model.Audiometry
{
    public partial class AudibaseRecord
    {
        public string PatNo { get; set; }
        public string Surname { get; set; }
        public string Forenames { get; set; }
        /// <summary>
        /// LastTest, PreviousTest, DateJoined, DateLeft and the other date-like fields are held as
        /// the raw column text; only DateofBirth gets a typed value.
        /// </summary>
        public string LastTest { get; set; }
        public string TimeofTest { get; set; }
        public string PreviousTest { get; set; }
        /// <summary>
        /// The one typed field; it is nullable, so a record can carry no birth date at all.
        /// </summary>
        public DateTime? DateofBirth { get; set; }
        public string Categorisation { get; set; }
        public string PositionRank { get; set; }
        public string DeptUnit { get; set; }
        public string Company { get; set; }
        public string Location { get; set; }
        public string Sex { get; set; }
        public string Examiner { get; set; }
        public string RecallData { get; set; }
        public string Status { get; set; }
        public string DateJoined { get; set; }
        public string DateLeft { get; set; }
        public string LeavingReason { get; set; }
        public string LengthofService { get; set; }
        public string TestType { get; set; }
        public string SerialNo { get; set; }
        public string Calibrated { get; set; }
        public string F1 { get; set; }
        public string F2 { get; set; }
        public string F3 { get; set; }
        public string Notes { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string Address4 { get; set; }
        public string Address5 { get; set; }
        public string Address6 { get; set; }
        /// <summary>
        /// The L_ group has one value for each of nine frequency columns, from 250Hz up to 8kHz.
        /// The map binds each one to the first column with that header.
        /// </summary>
        public string L_250Hz { get; set; }
        public string L_500Hz { get; set; }
        public string L_1KHz { get; set; }
        public string L_1k5Hz { get; set; }
        public string L_2kHz { get; set; }
        public string L_3kHz { get; set; }
        public string L_4kHz { get; set; }
        public string L_6kHz { get; set; }
        public string L_8kHz { get; set; }
        /// <summary>
        /// The R_ group reads the same nine header names as the L_ group but takes the second
        /// column of each name, so the column order in the file decides which group gets which set.
        /// </summary>
        public string R_250Hz { get; set; }
        public string R_500Hz { get; set; }
        public string R_1KHz { get; set; }
        public string R_1k5Hz { get; set; }
        public string R_2kHz { get; set; }
        public string R_3kHz { get; set; }
        public string R_4kHz { get; set; }
        public string R_6kHz { get; set; }
        public string R_8kHz { get; set; }
        /// <summary>
        /// Q1 to Q50 are read from the headers 'Q 1' to 'Q 50'.
        /// </summary>
        public string Q1 { get; set; }
        public string Q2 { get; set; }
        public string Q3 { get; set; }
        public string Q4 { get; set; }
        public string Q5 { get; set; }
        public string Q6 { get; set; }
        public string Q7 { get; set; }
        public string Q8 { get; set; }
        public string Q9 { get; set; }
        public string Q10 { get; set; }
        public string Q11 { get; set; }
        public string Q12 { get; set; }
        public string Q13 { get; set; }
        public string Q14 { get; set; }
        public string Q15 { get; set; }
        public string Q16 { get; set; }
        public string Q17 { get; set; }
        public string Q18 { get; set; }
        public string Q19 { get; set; }
        public string Q20 { get; set; }
        public string Q21 { get; set; }
        public string Q22 { get; set; }
        public string Q23 { get; set; }
        public string Q24 { get; set; }
        public string Q25 { get; set; }
        public string Q26 { get; set; }
        public string Q27 { get; set; }
        public string Q28 { get; set; }
        public string Q29 { get; set; }
        public string Q30 { get; set; }
        public string Q31 { get; set; }
        public string Q32 { get; set; }
        public string Q33 { get; set; }
        public string Q34 { get; set; }
        public string Q35 { get; set; }
        public string Q36 { get; set; }
        public string Q37 { get; set; }
        public string Q38 { get; set; }
        public string Q39 { get; set; }
        public string Q40 { get; set; }
        public string Q41 { get; set; }
        public string Q42 { get; set; }
        public string Q43 { get; set; }
        public string Q44 { get; set; }
        public string Q45 { get; set; }
        public string Q46 { get; set; }
        public string Q47 { get; set; }
        public string Q48 { get; set; }
        public string Q49 { get; set; }
        public string Q50 { get; set; }
        /// <summary>
        /// Ans1 to Ans50 pair by number with Q1 to Q50, so Answers[i] lines up with Questions[i]
        /// for i from 0 to 49.
        /// </summary>
        public string Ans1 { get; set; }
        public string Ans2 { get; set; }
        public string Ans3 { get; set; }
        public string Ans4 { get; set; }
        public string Ans5 { get; set; }
        public string Ans6 { get; set; }
        public string Ans7 { get; set; }
        public string Ans8 { get; set; }
        public string Ans9 { get; set; }
        public string Ans10 { get; set; }
        public string Ans11 { get; set; }
        public string Ans12 { get; set; }
        public string Ans13 { get; set; }
        public string Ans14 { get; set; }
        public string Ans15 { get; set; }
        public string Ans16 { get; set; }
        public string Ans17 { get; set; }
        public string Ans18 { get; set; }
        public string Ans19 { get; set; }
        public string Ans20 { get; set; }
        public string Ans21 { get; set; }
        public string Ans22 { get; set; }
        public string Ans23 { get; set; }
        public string Ans24 { get; set; }
        public string Ans25 { get; set; }
        public string Ans26 { get; set; }
        public string Ans27 { get; set; }
        public string Ans28 { get; set; }
        public string Ans29 { get; set; }
        public string Ans30 { get; set; }
        public string Ans31 { get; set; }
        public string Ans32 { get; set; }
        public string Ans33 { get; set; }
        public string Ans34 { get; set; }
        public string Ans35 { get; set; }
        public string Ans36 { get; set; }
        public string Ans37 { get; set; }
        public string Ans38 { get; set; }
        public string Ans39 { get; set; }
        public string Ans40 { get; set; }
        public string Ans41 { get; set; }
        public string Ans42 { get; set; }
        public string Ans43 { get; set; }
        public string Ans44 { get; set; }
        public string Ans45 { get; set; }
        public string Ans46 { get; set; }
        public string Ans47 { get; set; }
        public string Ans48 { get; set; }
        public string Ans49 { get; set; }
        public string Ans50 { get; set; }



        /// <summary>
        /// Builds a fresh 50-element array on every read, with index 0 holding Q1 and index 49
        /// holding Q50. Writing into the returned array does not change the properties.
        /// </summary>
        public string[] Questions
        {
            get { return new string[] { Q1, Q2, Q3, Q4, Q5, Q6, Q7, Q8, Q9, Q10, Q11, Q12, Q13, Q14, Q15, Q16, Q17, Q18 , Q19, Q20, Q21, Q22, Q23, Q24, Q25, Q26, Q27, Q28, Q29, Q30, Q31, Q32, Q33, Q34, Q35, Q36, Q37, Q38, Q39, Q40, Q41, Q42, Q43, Q44, Q45, Q46, Q47, Q48, Q49, Q50 }; }
        }

        /// <summary>
        /// Built the same way as Questions: a new 50-element array on each read, with Ans1 at index
        /// 0.
        /// </summary>
        public string[] Answers
        {
            get { return new string[] { Ans1, Ans2, Ans3, Ans4, Ans5, Ans6, Ans7, Ans8, Ans9, Ans10, Ans11, Ans12, Ans13, Ans14, Ans15, Ans16, Ans17, Ans18, Ans19, Ans20, Ans21, Ans22, Ans23, Ans24, Ans25, Ans26, Ans27, Ans28, Ans29, Ans30, Ans31, Ans32, Ans33, Ans34, Ans35, Ans36, Ans37, Ans38, Ans39, Ans40, Ans41, Ans42, Ans43, Ans44, Ans45, Ans46, Ans47, Ans48, Ans49, Ans50 }; }
        }



        /// <summary>
        /// Checks Address1 to Address6 in order and returns true at the first line that is neither
        /// the empty string nor a single dash. For example, Address1 '-' and Address2 holding any
        /// other text gives true at the second test, while six lines that are all empty or '-' fall
        /// through to false.
        /// </summary>
        public bool HasAddress
        {
            get
            {
                // A lone '-' is treated like an empty line, so a placeholder dash does not count
                // as an address.
                if (Address1 != string.Empty && Address1 != "-")
                    return true;
                if (Address2 != string.Empty && Address2 != "-")
                    return true;
                if (Address3 != string.Empty && Address3 != "-")
                    return true;
                if (Address4 != string.Empty && Address4 != "-")
                    return true;
                if (Address5 != string.Empty && Address5 != "-")
                    return true;
                if (Address6 != string.Empty && Address6 != "-")
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Looks only at the eighteen frequency fields, the L_ group and then the R_ group.
        /// TestType, SerialNo and the other test fields play no part.
        /// </summary>
        public bool HasTest
        {
            get
            {
                // FirstOrDefault returns the first entry that is not the empty string, or null
                // when all eighteen are empty, and that result is compared with null. With every
                // field empty the answer is false; with only R_8kHz set to '20' it is true.
                return new string[] { L_250Hz, L_500Hz, L_1KHz, L_1k5Hz, L_2kHz, L_3kHz, L_4kHz, L_6kHz, L_8kHz, R_250Hz, R_500Hz, R_1KHz, R_1k5Hz, R_2kHz, R_3kHz, R_4kHz, R_6kHz, R_8kHz }.FirstOrDefault(str => str != string.Empty) != null;
            }
        }

        /// <summary>
        /// Judged from the question fields alone, so filled answers with empty questions still give
        /// false.
        /// </summary>
        public bool HasQuestionnaire
        {
            get
            {
                // Reads Questions, which allocates a new array on each call, and then applies the
                // same empty-string test that HasTest uses.
                return Questions.FirstOrDefault(str => str != string.Empty) != null;
            }
        }


    }
}
