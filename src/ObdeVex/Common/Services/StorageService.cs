using System;
using System.Linq;
using ObdeVex.Modules.Common.Model;

namespace ObdeVex.Common.Services
{
    /// <summary>
    /// Saves staging tests through the test saver that takes their kind of test.
    /// </summary>
    public class StorageService
    {
        private readonly ITestSaver[] testSavers;

        public StorageService(ITestSaver[] testSavers)
        {
            this.testSavers = testSavers ?? new ITestSaver[0];
        }

        /// <summary>
        /// Raised by <see cref="PrepareTestBeforeSave"/>, so the views showing the test can write
        /// their edits into it first.
        /// </summary>
        public event Action<StagingTest> PrepareTestBeforeSaveEvent;

        /// <summary>
        /// Whether the last save asked for a new empty test to take the saved test's place.
        /// </summary>
        public bool RequiredNewTest { get; private set; }

        public void PrepareTestBeforeSave(StagingTest test)
        {
            PrepareTestBeforeSaveEvent?.Invoke(test);
        }

        /// <summary>
        /// Saves the test into its session with the first saver that can save it; false when no
        /// saver takes it or the saver did not save it.
        /// </summary>
        public bool TrySave(StagingTest test)
        {
            RequiredNewTest = false;
            if (test == null)
            {
                return false;
            }

            ITestSaver saver = testSavers.FirstOrDefault(s => s != null && s.CanSave(test));
            if (saver == null)
            {
                return false;
            }

            bool saved = saver.TrySave(test, test.Session, out bool requiredNewTest);
            RequiredNewTest = requiredNewTest;
            return saved;
        }
    }
}
