using System;
using Bralera.DataProvider;
using ObdeVex.Model;
using ObdeVex.Model.TestDataParser;

namespace ObdeVex.Modules.Common.Model
{
    /// <summary>
    /// Builds staging tests from serialized test records; the type, source type and date are read
    /// from the record.
    /// </summary>
    public class StagingTestBuilder
    {
        private readonly AmpliTestLoader testLoader;

        public StagingTestBuilder(AmpliTestLoader testLoader)
        {
            this.testLoader = testLoader ?? throw new ArgumentNullException(nameof(testLoader));
        }

        /// <summary>
        /// A record no parser recognises gives a test of type Unknown; a record without a readable
        /// date keeps the date of today. The test starts editable.
        /// </summary>
        public StagingTest Build(byte[] data, IPatient patient = null, ISession session = null, IExaminer examiner = null, string name = null)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            testLoader.TryGetTestType(data, out TestType testType);

            TestSourceType testSourceType = default(TestSourceType);
            testLoader.TryGetTestSourceType(data, ref testSourceType);

            DateTime date = DateTime.Today;
            testLoader.TryGetTestDate(data, ref date);

            return new StagingTest
            {
                Data = data,
                Date = date,
                Examiner = examiner,
                Name = name,
                Patient = patient,
                Session = session,
                TestSourceType = testSourceType,
                TestType = testType
            };
        }
    }
}
