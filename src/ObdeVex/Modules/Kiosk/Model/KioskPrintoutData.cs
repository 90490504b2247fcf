/*
 * Holds the data for one kiosk printout: the staging test, patient name/value entries,
 * questionnaire answers, an id and a creation time. All are set once in the constructor and
 * exposed read-only.
 */
using System;
using System.Collections.Generic;

using ObdeVex.Modules.Common.Model;

namespace ObdeVex.Modules.Kiosk.Model
{
    public class KioskPrintoutData
    {
        private readonly StagingTest stagingTest;
        private readonly IEnumerable<DisplayNameAndValuePair> patientData;
        private readonly IEnumerable<KeyValuePair<string, string>> questionnaireResults;
        private readonly Guid id;
        private readonly DateTime createdTime;

        public KioskPrintoutData(
            StagingTest stagingTest,
            IEnumerable<DisplayNameAndValuePair> patientData,
            IEnumerable<KeyValuePair<string, string>> questionnaireResults,
            Guid id,
            DateTime createdTime)
        {
            // References are stored as given, with no null checks. The sequences are not copied,
            // so a lazy sequence is enumerated again on each read of its property.
            this.patientData = patientData;
            this.stagingTest = stagingTest;
            this.questionnaireResults = questionnaireResults;
            this.id = id;
            this.createdTime = createdTime;
        }

        public StagingTest StagingTest => stagingTest;
        public IEnumerable<DisplayNameAndValuePair> PatientData => patientData;
        public IEnumerable<KeyValuePair<string, string>> QuestionnaireResults => questionnaireResults;
        public Guid Id => id;
        public DateTime CreatedTime => createdTime;
    }
}
