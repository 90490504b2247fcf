/*
 * A row view model stands for one StagingTest in the session list. The constructor copies the
 * test's date, type, source type and name into bindable properties, and the Date setter writes
 * changes back into the test. IsChecked gives the row a highlight brush from TestColorProvider or
 * removes it. Date editing is allowed only for unsaved tests whose session is not a NOAHSession,
 * and this is recomputed whenever IsSaved changes. RefreshView reloads the source type and date
 * after a save.
 */
using Bralera.DataProvider.Abstract;
using ObdeVex.Common.DatabaseProviders;
using ObdeVex.Model;
using ObdeVex.Model.TestDataParser;
using ObdeVex.Modules.Common.Model;
using ObdeVex.Modules.Common.Providers;
using Prism.Mvvm;
using System;
using System.Windows;
using System.Windows.Media;
using SELDAVEX.Database.NoahDatabaseNext;

namespace ObdeVex.Modules.Common.ViewModels.Sidebar
{
    public class SingleTestInSessionListViewModel : BindableBase
    {
        private readonly TestColorProvider testColorProvider;
        private readonly AmpliTestLoader testLoader;
        private Brush brush;
        private DateTime date;
        private bool isChangeDateEnable;
        private bool isChecked;
        private bool isNoah;
        private bool isSaved;
        private bool isSelected;
        private bool isTestNameNullOrEmpty;
        private StagingTest stagingTest;
        private string testName;
        private TestSourceType testSourceType;
        private TestType testType;

        public SingleTestInSessionListViewModel(StagingTest stagingTest, AmpliTestLoader testLoader, bool isSaved,
            TestColorProvider testColorProvider)
        {
            // A null test returns before anything is assigned, leaving testColorProvider,
            // testLoader and StagingTest null.
            if (stagingTest == null) //For Design purposes
            {
                return;
            }

            // Computed once here; nothing else changes it. It must come before IsSaved because the
            // IsSaved setter reads it.
            isNoah = stagingTest.Session is NOAHSession;
            IsSaved = isSaved;
            this.testColorProvider = testColorProvider;
            // StagingTest must be set before Date, because the Date setter writes into
            // StagingTest.Date.
            StagingTest = stagingTest;
            // Set directly because, when isSaved is false, the IsSaved setter sees no change from
            // the default and does not compute this.
            IsChangeDateEnable = !isNoah && !isSaved;
            Date = StagingTest.Date;
            TestType = stagingTest.TestType;
            TestSourceType = stagingTest.TestSourceType;
            TestName = stagingTest.Name;
            // Computed once; later TestName changes do not update it.
            IsTestNameNullOrEmpty = string.IsNullOrEmpty(TestName);
            // RefreshView depends on the loader assigned here.
            this.testLoader = testLoader;
        }

        protected SingleTestInSessionListViewModel()
        {
        }

        public Brush Brush
        {
            get => brush;
            set => SetProperty(ref brush, value);
        }

        public DateTime Date
        {
            get => date;
            set
            {
                if (SetProperty(ref date, value))
                {
                    // The date reaches the test only when it actually changed. For example,
                    // re-assigning the same date leaves StagingTest untouched.
                    StagingTest.Date = date;
                }
            }
        }

        public bool IsChangeDateEnable
        {
            get => isChangeDateEnable;
            set => SetProperty(ref isChangeDateEnable, value);
        }

        public bool IsChecked
        {
            get => isChecked;
            set
            {
                if (SetProperty(ref isChecked, value))
                {
                    if (value)
                    {
                        // Each test gets its own colour from the provider; unchecking removes the
                        // brush.
                        Brush = testColorProvider.GetNonMainColor(stagingTest);
                    }
                    else
                    {
                        Brush = null;
                    }
                }
            }
        }

        public bool IsSaved
        {
            get => isSaved;
            set
            {
                if (SetProperty(ref isSaved, value))
                {
                    // For example, a row from a non-NOAH session that becomes saved gets false,
                    // and it gets true again if marked unsaved.
                    IsChangeDateEnable = !isSaved && !isNoah;
                }
            }
        }

        public bool IsSelected
        {
            get => isSelected;
            set => SetProperty(ref isSelected, value);
        }

        public bool IsTestNameNullOrEmpty
        {
            get => isTestNameNullOrEmpty;
            set => SetProperty(ref isTestNameNullOrEmpty, value);
        }

        public StagingTest StagingTest
        {
            get => stagingTest;
            set => SetProperty(ref stagingTest, value);
        }

        public string TestName
        {
            get => testName;
            set => SetProperty(ref testName, value);
        }

        public TestSourceType TestSourceType
        {
            get => testSourceType;
            set => SetProperty(ref testSourceType, value);
        }

        public TestType TestType
        {
            get => testType;
            set => SetProperty(ref testType, value);
        }

        /// <summary>
        /// Called after a save so the row shows the source type and date the stored data now holds.
        /// Unknown data keeps the source type shown.
        /// </summary>
        public void RefreshView()
        {
            // The test's own source type is passed by ref as the starting value.
            TestSourceType testSourceType = stagingTest.TestSourceType;
            testLoader.TryGetTestSourceType(stagingTest.Data, ref testSourceType);
            TestSourceType = testSourceType;
            // Reassigning Date writes the value back to StagingTest.Date only if it differs from
            // the shown date.
            Date = stagingTest.Date;
        }
    }
}
