/*
 * Tells CsvHelper how to read a CSV row into an AudibaseRecord by binding each property to a
 * header name. The record class is, through this partial part, also its own ClassMap, so the
 * constructor that creates a record also registers every mapping. Most properties take the header
 * text as a string; DateofBirth is converted to a nullable date. The nine frequency headers appear
 * twice in the file, and NameIndex separates the L_ and R_ groups by which occurrence each one
 * reads.
 */
using System;
using CsvHelper.Configuration;


namespace ObdeVex.Model.Audiometry
{
    public partial class AudibaseRecord : ClassMap<AudibaseRecord>
    {
        /// <summary>
        /// Each Map call adds one member mapping. A header name must match the file's header text
        /// as written here, including the spaces, the slashes and the trailing dot in 'Serial No.'.
        /// </summary>
        public AudibaseRecord()
        {
            Map(m => m.PatNo).Name("Pat No");
            Map(m => m.Surname).Name("Surname");
            Map(m => m.Forenames).Name("Forenames");
            Map(m => m.LastTest).Name("Last Test");
            Map(m => m.TimeofTest).Name("Time of Test");
            Map(m => m.PreviousTest).Name("Previous Test");
            // Because the property is a nullable DateTime, the 'Date of Birth' text goes through
            // CsvHelper's type conversion instead of being stored as read.
            Map(m => m.DateofBirth).Name("Date of Birth");
            Map(m => m.Categorisation).Name("Categorisation");
            Map(m => m.PositionRank).Name("Position/Rank");
            Map(m => m.DeptUnit).Name("Dept/Unit");
            Map(m => m.Company).Name("Company");
            Map(m => m.Location).Name("Location");
            Map(m => m.Sex).Name("Sex");
            Map(m => m.Examiner).Name("Examiner");
            Map(m => m.RecallData).Name("Recall Data");
            Map(m => m.Status).Name("Status");
            Map(m => m.DateJoined).Name("Date Joined");
            Map(m => m.DateLeft).Name("Date Left");
            Map(m => m.LeavingReason).Name("Leaving Reason");
            Map(m => m.LengthofService).Name("Length of Service");
            Map(m => m.TestType).Name("Test Type");
            Map(m => m.SerialNo).Name("Serial No.");
            Map(m => m.Calibrated).Name("Calibrated");
            Map(m => m.F1).Name("F1");
            Map(m => m.F2).Name("F2");
            Map(m => m.F3).Name("F3");
            Map(m => m.Notes).Name("Notes");
            Map(m => m.Address1).Name("Address1");
            Map(m => m.Address2).Name("Address2");
            Map(m => m.Address3).Name("Address3");
            Map(m => m.Address4).Name("Address4");
            Map(m => m.Address5).Name("Address5");
            Map(m => m.Address6).Name("Address6");
            // These mappings have no NameIndex, so they bind to index 0, the first column named
            // '250Hz' and so on, in a header row that repeats the nine frequency names.
            Map(m => m.L_250Hz).Name("250Hz");
            Map(m => m.L_500Hz).Name("500Hz");
            Map(m => m.L_1KHz).Name("1KHz");
            Map(m => m.L_1k5Hz).Name("1.5kHz");
            Map(m => m.L_2kHz).Name("2kHz");
            Map(m => m.L_3kHz).Name("3kHz");
            Map(m => m.L_4kHz).Name("4kHz");
            Map(m => m.L_6kHz).Name("6kHz");
            Map(m => m.L_8kHz).Name("8kHz");
            // NameIndex(1) picks the second column with that name. For headers
            // '...,250Hz,...,8kHz,250Hz,...,8kHz', the first '250Hz' feeds L_250Hz and the second
            // feeds R_250Hz, so swapping the two blocks in the file swaps the groups.
            Map(m => m.R_250Hz).Name("250Hz").NameIndex(1);
            Map(m => m.R_500Hz).Name("500Hz").NameIndex(1);
            Map(m => m.R_1KHz).Name("1KHz").NameIndex(1);
            Map(m => m.R_1k5Hz).Name("1.5kHz").NameIndex(1);
            Map(m => m.R_2kHz).Name("2kHz").NameIndex(1);
            Map(m => m.R_3kHz).Name("3kHz").NameIndex(1);
            Map(m => m.R_4kHz).Name("4kHz").NameIndex(1);
            Map(m => m.R_6kHz).Name("6kHz").NameIndex(1);
            Map(m => m.R_8kHz).Name("8kHz").NameIndex(1);
            // The header puts a space between the letter and the number ('Q 1') while the property
            // has none. Numbering runs from 1 to 50, the same order as the Questions array.
            Map(m => m.Q1).Name("Q 1");
            Map(m => m.Q2).Name("Q 2");
            Map(m => m.Q3).Name("Q 3");
            Map(m => m.Q4).Name("Q 4");
            Map(m => m.Q5).Name("Q 5");
            Map(m => m.Q6).Name("Q 6");
            Map(m => m.Q7).Name("Q 7");
            Map(m => m.Q8).Name("Q 8");
            Map(m => m.Q9).Name("Q 9");
            Map(m => m.Q10).Name("Q 10");
            Map(m => m.Q11).Name("Q 11");
            Map(m => m.Q12).Name("Q 12");
            Map(m => m.Q13).Name("Q 13");
            Map(m => m.Q14).Name("Q 14");
            Map(m => m.Q15).Name("Q 15");
            Map(m => m.Q16).Name("Q 16");
            Map(m => m.Q17).Name("Q 17");
            Map(m => m.Q18).Name("Q 18");
            Map(m => m.Q19).Name("Q 19");
            Map(m => m.Q20).Name("Q 20");
            Map(m => m.Q21).Name("Q 21");
            Map(m => m.Q22).Name("Q 22");
            Map(m => m.Q23).Name("Q 23");
            Map(m => m.Q24).Name("Q 24");
            Map(m => m.Q25).Name("Q 25");
            Map(m => m.Q26).Name("Q 26");
            Map(m => m.Q27).Name("Q 27");
            Map(m => m.Q28).Name("Q 28");
            Map(m => m.Q29).Name("Q 29");
            Map(m => m.Q30).Name("Q 30");
            Map(m => m.Q31).Name("Q 31");
            Map(m => m.Q32).Name("Q 32");
            Map(m => m.Q33).Name("Q 33");
            Map(m => m.Q34).Name("Q 34");
            Map(m => m.Q35).Name("Q 35");
            Map(m => m.Q36).Name("Q 36");
            Map(m => m.Q37).Name("Q 37");
            Map(m => m.Q38).Name("Q 38");
            Map(m => m.Q39).Name("Q 39");
            Map(m => m.Q40).Name("Q 40");
            Map(m => m.Q41).Name("Q 41");
            Map(m => m.Q42).Name("Q 42");
            Map(m => m.Q43).Name("Q 43");
            Map(m => m.Q44).Name("Q 44");
            Map(m => m.Q45).Name("Q 45");
            Map(m => m.Q46).Name("Q 46");
            Map(m => m.Q47).Name("Q 47");
            Map(m => m.Q48).Name("Q 48");
            Map(m => m.Q49).Name("Q 49");
            Map(m => m.Q50).Name("Q 50");
            // The answer headers follow the pattern 'Ans n', one for each question number from 1
            // to 50.
            Map(m => m.Ans1).Name("Ans 1");
            Map(m => m.Ans2).Name("Ans 2");
            Map(m => m.Ans3).Name("Ans 3");
            Map(m => m.Ans4).Name("Ans 4");
            Map(m => m.Ans5).Name("Ans 5");
            Map(m => m.Ans6).Name("Ans 6");
            Map(m => m.Ans7).Name("Ans 7");
            Map(m => m.Ans8).Name("Ans 8");
            Map(m => m.Ans9).Name("Ans 9");
            Map(m => m.Ans10).Name("Ans 10");
            Map(m => m.Ans11).Name("Ans 11");
            Map(m => m.Ans12).Name("Ans 12");
            Map(m => m.Ans13).Name("Ans 13");
            Map(m => m.Ans14).Name("Ans 14");
            Map(m => m.Ans15).Name("Ans 15");
            Map(m => m.Ans16).Name("Ans 16");
            Map(m => m.Ans17).Name("Ans 17");
            Map(m => m.Ans18).Name("Ans 18");
            Map(m => m.Ans19).Name("Ans 19");
            Map(m => m.Ans20).Name("Ans 20");
            Map(m => m.Ans21).Name("Ans 21");
            Map(m => m.Ans22).Name("Ans 22");
            Map(m => m.Ans23).Name("Ans 23");
            Map(m => m.Ans24).Name("Ans 24");
            Map(m => m.Ans25).Name("Ans 25");
            Map(m => m.Ans26).Name("Ans 26");
            Map(m => m.Ans27).Name("Ans 27");
            Map(m => m.Ans28).Name("Ans 28");
            Map(m => m.Ans29).Name("Ans 29");
            Map(m => m.Ans30).Name("Ans 30");
            Map(m => m.Ans31).Name("Ans 31");
            Map(m => m.Ans32).Name("Ans 32");
            Map(m => m.Ans33).Name("Ans 33");
            Map(m => m.Ans34).Name("Ans 34");
            Map(m => m.Ans35).Name("Ans 35");
            Map(m => m.Ans36).Name("Ans 36");
            Map(m => m.Ans37).Name("Ans 37");
            Map(m => m.Ans38).Name("Ans 38");
            Map(m => m.Ans39).Name("Ans 39");
            Map(m => m.Ans40).Name("Ans 40");
            Map(m => m.Ans41).Name("Ans 41");
            Map(m => m.Ans42).Name("Ans 42");
            Map(m => m.Ans43).Name("Ans 43");
            Map(m => m.Ans44).Name("Ans 44");
            Map(m => m.Ans45).Name("Ans 45");
            Map(m => m.Ans46).Name("Ans 46");
            Map(m => m.Ans47).Name("Ans 47");
            Map(m => m.Ans48).Name("Ans 48");
            Map(m => m.Ans49).Name("Ans 49");
            // This is the last mapping. A property added to the record is read through this map
            // only if it gets its own Map line here.
            Map(m => m.Ans50).Name("Ans 50");
        }
    }
}
