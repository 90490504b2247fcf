/*
 * Creates blank, editable staging tests for the audiometry module. Each test is built as an empty
 * audiometry test dated today and marked Temporary, serialized to bytes, and wrapped by the
 * StagingTestBuilder with a new session and the database's selected examiner.
 */
using System;
using Bralera.DataProvider;
using Bralera.DataProvider.Extensions;
using Bralera.DataProvider.Factories;
using ObdeVex.Common.DatabaseProviders;
using ObdeVex.Common.Services;
using ObdeVex.ErrorMessages.Properties;
using ObdeVex.Model;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.Factories;
using Bralera.Common.Services;
using ObdeVex.Modules.Common.Model;

namespace ObdeVex.Modules.Audiometer.Services
{
    /// <summary>
    /// This Class provides a empty audiometry tests
    /// </summary>
    public class EmptyAudiometryTestProvider : IEmptyTestProvider
    {

        #region Constructors
        
        public EmptyAudiometryTestProvider(StagingTestBuilder stagingTestBuilder, IDatabaseProvider databaseProvider, ISessionFactory sessionFactory)
        {
            this.stagingTestBuilder = stagingTestBuilder;
            // The database is read once at construction and then used for its type and selected
            // examiner on every call.
            this.database = databaseProvider?.Database;
            this.sessionFactory = sessionFactory;
        }


        #endregion
        
        
        #region Private Fields

        private readonly IDatabase database;
        private readonly ISessionFactory sessionFactory;
        private readonly StagingTestBuilder stagingTestBuilder;

        #endregion


        #region Public Methods

        /// <summary>
        /// Get an empty editable test for the given patient
        /// </summary>
        /// <param name="patient">Patient to assign to the new test</param>
        public StagingTest GetEmptyTest(IPatient patient)
        {
            // Only this method rejects a null patient; TryGetEmptyTest passes the patient on
            // unchecked.
            if (patient == null)
            {
                throw new ArgumentException(Resources.Parameter_cannot_be_null, nameof(patient));
            }

            // The serialized bytes are the test payload the staging builder wraps.
            byte[] emptyAudiometryTest = new AudiogramParser().Serialize(new AudiometryTestBuilder()
                .WithTestSourceType(TestSourceType.Temporary)
                .WithDateOfTest(DateTime.Today)
                .Build());

            var session = this.sessionFactory.CreateNewSession();
            // The module id depends on the database type: an AmpliFit database uses the
            // ModuleId.AUD guid, and any other type uses the audiometry module guid string.
            session.ModuleId = this.database.DatabaseType == DatabaseType.AmpliFit
                                   ? ModuleId.AUD.ToGuid()
                                   : new Guid(ModulesGuidProvider.AudiometryModuleGuid);

            var test = this.stagingTestBuilder.Build(emptyAudiometryTest, patient, session, this.database.SelectedExaminer);
            // Forced editable so the caller can fill in the blank test.
            test.IsReadOnly = false;

            return test;

        }

        /// <summary>
        /// Try-style variant used by callers that ask for any test type and only succeeds for
        /// audiometry.
        /// </summary>
        public bool TryGetEmptyTest(IPatient patient, TestType testType, out StagingTest test)
        {
            test = default(StagingTest);

            // For any other test type, test stays null and false is returned without creating a
            // session.
            if (testType != TestType.Audiometry)
            {
                return false;
            }

            byte[] emptyAudiometryTest = new AudiogramParser().Serialize(new Model.Audiometry.Factories.AudiometryTestBuilder()
                .WithTestSourceType(TestSourceType.Temporary)
                .WithDateOfTest(DateTime.Today)
                .Build());

            var session = this.sessionFactory.CreateNewSession();
            session.ModuleId = this.database.DatabaseType == DatabaseType.AmpliFit
                                   ? ModuleId.AUD.ToGuid()
                                   : new Guid(ModulesGuidProvider.AudiometryModuleGuid);

            test = this.stagingTestBuilder.Build(emptyAudiometryTest, patient, session, this.database.SelectedExaminer);
            test.IsReadOnly = false;

            return true;
        }

        #endregion

 
    }
}
