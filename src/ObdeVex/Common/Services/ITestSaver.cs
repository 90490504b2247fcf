using Bralera.DataProvider;
using ObdeVex.Modules.Common.Model;

namespace ObdeVex.Common.Services
{
    /// <summary>
    /// Provides the ability to save staging tests to the database.
    /// </summary>
    public interface ITestSaver
    {
        /// <summary>
        /// Determines whether the specified test can save.
        /// </summary>
        /// <param name="test">The test.</param>
        /// <returns><c>true</c> if this instance can save the specified staging test; otherwise, <c>false</c>.</returns>
        bool CanSave(StagingTest test);

        /// <summary>
        /// Saves the test.
        /// </summary>
        /// <param name="test">The test.</param>
        /// <param name="sessionContext">The session context.</param>
        void SaveTest(StagingTest test, ISession sessionContext);

        /// <summary>
        /// Tries to save the specified test.
        /// </summary>
        /// <param name="test">The test.</param>
        /// <param name="sessionContext">The session context.</param>
        /// <param name="requiredNewTest">if set to <c>true</c> [required new test].</param>
        /// <returns>Whether or not the test was saved (or can be).</returns>
        bool TrySave(StagingTest test, ISession sessionContext, out bool requiredNewTest);
    }
}
