using System;
using System.Collections.Generic;
using ObdeVex.Modules.Common.Model;

namespace ObdeVex.Common.Services
{
    /// <summary>
    /// Holds the test shown as the main test and the tests shown beside it for comparison (the
    /// visible tests), and tells the views when either changes.
    /// </summary>
    public class PresentedTestService
    {
        private readonly List<StagingTest> visibleTests = new List<StagingTest>();

        /// <summary>
        /// Raised with the new main test (null when none is shown).
        /// </summary>
        public event EventHandler<StagingTest> MainTestChangedEvent;

        public event EventHandler<StagingTest> VisibleTestAdded;

        public event EventHandler<StagingTest> VisibleTestRemoved;

        public StagingTest MainTest { get; private set; }

        /// <summary>
        /// The tests shown for comparison, in the order they were added.
        /// </summary>
        public IReadOnlyCollection<StagingTest> VisibleTests => visibleTests.AsReadOnly();

        /// <summary>
        /// Makes the test the main test; selecting the test already shown raises nothing.
        /// </summary>
        public void SelectMain(StagingTest test)
        {
            if (ReferenceEquals(MainTest, test))
            {
                return;
            }

            MainTest = test;
            MainTestChangedEvent?.Invoke(this, test);
        }

        /// <summary>
        /// Adds a test to the visible tests; null and a test already visible are ignored.
        /// </summary>
        public void AddTest(StagingTest test)
        {
            if (test == null || visibleTests.Contains(test))
            {
                return;
            }

            visibleTests.Add(test);
            VisibleTestAdded?.Invoke(this, test);
        }

        /// <summary>
        /// Removes a test from the visible tests; a test that is not visible is ignored.
        /// </summary>
        public void RemoveTest(StagingTest test)
        {
            if (test == null || !visibleTests.Remove(test))
            {
                return;
            }

            VisibleTestRemoved?.Invoke(this, test);
        }

        public void RemoveAllVisibleTests()
        {
            foreach (StagingTest test in visibleTests.ToArray())
            {
                RemoveTest(test);
            }
        }
    }
}
