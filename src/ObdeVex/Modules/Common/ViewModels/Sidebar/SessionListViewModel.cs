/*
 * A sidebar view model lists the tests found in every session of the selected patient. Each test
 * is wrapped in a SingleTestInSessionListViewModel. Tests loaded from the database are read-only
 * and marked saved, and EmptyTestService adds fresh unsaved tests to the same list. The selection
 * is kept in step with PresentedTestService in both directions: setting SelectedTest selects the
 * main test there, and MainTestChangedEvent maps back to a row. Row check boxes add or remove
 * visible tests through observers wired in ManageObservers. The last test selected for each
 * TestType is remembered so that switching modules restores it. The list is rebuilt when the
 * patient changes or a refresh is requested.
 */
using Bralera.DataProvider;
using Bralera.DataProvider.Abstract;
using ObdeVex.Common.DatabaseProviders;
using ObdeVex.Common.Services;
using ObdeVex.Common.Tools.WPF.Toasts;
using ObdeVex.I18nResources.Properties;
using ObdeVex.Model;
using ObdeVex.Model.TestDataParser;
using ObdeVex.Modules.Common.Commands;
using ObdeVex.Modules.Common.Events;
using ObdeVex.Modules.Common.Model;
using ObdeVex.Modules.Common.Providers;
using ObdeVex.Modules.Common.Services;
using Prism.Commands;
using Prism.Events;
using ModuleType = ObdeVex.Modules.Common.Events.ModuleType;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Application = System.Windows.Application;

namespace ObdeVex.Modules.Common.ViewModels.Sidebar
{
    public class SessionListViewModel : BindableBase
    {
        private readonly NotificationManagerWrapper notificationManager;
        private readonly ISessionReader sessionReader;
        private readonly ISessionUpdater sessionUpdater;
        private readonly StagingTestBuilder stagingTestBuilder;
        private readonly TestColorProvider testColorProvider;
        private readonly ITestReader testReader;
        /// <summary>
        /// Remembers the last selected row for each TestType. It holds rows of the current list
        /// only, so RefreshSessionList clears it.
        /// </summary>
        private readonly Dictionary<TestType, SingleTestInSessionListViewModel> selectedTestForEachModule =
            new Dictionary<TestType, SingleTestInSessionListViewModel>();
        private ICommand copySelectedToTemporary;
        private IDatabase database;
        private EmptyTestService emptyTestService;
        private PresentedTestService presentedTestService;
        private DelegateCommand saveAllTests;
        private DelegateCommand saveSelectedTest;
        private TestType selectedModule = TestType.Tympanometry;
        private SingleTestInSessionListViewModel selectedTest;
        private SidebarCommands sidebarCommands;
        private StorageService storageService;
        private AmpliTestLoader testLoader;
        private ITestResultsCopyService[] testResultCopyServices;

        /// <summary>
        ///     All existed tests on current opened session
        /// </summary>
        public ObservableCollection<SingleTestInSessionListViewModel> TestsViewModels { get; } =
            new ObservableCollection<SingleTestInSessionListViewModel>();


        public SessionListViewModel(IEventAggregator eventAggregator,
            IDatabaseProvider databaseProvider,
            AmpliTestLoader testLoader,
            PresentedTestService presentedTestService,
            StorageService storageService,
            EmptyTestService emptyTestService,
            StagingTestBuilder stagingTestBuilder,
            TestColorProvider testColorProvider,
            SidebarCommands sidebarCommands,
            ITestResultsCopyService[] testResultCopyServices,
            NotificationManagerWrapper notificationManager,
            ISessionReader sessionReader,
            ITestReader testReader,
            ISessionUpdater sessionUpdater,
            RefreshSessionListRequestService refreshSessionListRequestObserver)
        {
            // At this point the database field has not been assigned yet. With no event
            // aggregator, the constructor stops here, and no service, subscription or command is
            // set.
            if (eventAggregator == null && database == null)
            {
                return;
            }

            this.presentedTestService = presentedTestService;
            this.testLoader = testLoader;
            this.storageService = storageService;
            this.emptyTestService = emptyTestService;
            this.stagingTestBuilder = stagingTestBuilder;
            this.testColorProvider = testColorProvider;
            this.sidebarCommands = sidebarCommands;
            this.testResultCopyServices = testResultCopyServices;
            this.notificationManager = notificationManager;
            this.sessionReader = sessionReader;
            this.testReader = testReader;
            this.sessionUpdater = sessionUpdater;
            if (databaseProvider != null)
            {
                // The patient-change subscription rebuilds the whole list through
                // RefreshSessionList.
                database = databaseProvider.Database;
                database.PatientChanged += DatabaseOnPatientChanged;
            }

            if (refreshSessionListRequestObserver != null)
            {
                refreshSessionListRequestObserver.OnRequest += RefreshSessionList;
            }

            // The handler is attached before the initial load so that rows added by
            // ShowAllTestsOnSessionList get their IsChecked observer.
            TestsViewModels.CollectionChanged += ManageObservers;
            ShowAllTestsOnSessionList();

            eventAggregator.GetEvent<ChangeModule>().Subscribe(ChangeModuleHandler);
            eventAggregator.GetEvent<NewDownloadedStagingTestCreated>().Subscribe(NewDownloadedStagingTestCreatedHandler);
            eventAggregator.GetEvent<ReadingsCollecionChanged>().Subscribe(HandleReadingCollectionChanged);
            presentedTestService.MainTestChangedEvent += SelectedTestProviderOnSelectedTestChangedEvent;
            presentedTestService.VisibleTestRemoved += PresentedTestService_VisibleTestRemoved;

            // The first row's test becomes the main test, or null when the list is empty.
            presentedTestService.SelectMain(TestsViewModels.FirstOrDefault()?.StagingTest);

            // Must run before CreateEmptyTests. That path calls
            // SaveAllTests.RaiseCanExecuteChanged without a null check, so it would throw
            // NullReferenceException if the commands did not exist yet.
            InitializeCommands();
            CreateEmptyTests();
        }

        public ICommand CopySelectedToTemporary
        {
            get => copySelectedToTemporary;
            set => SetProperty(ref copySelectedToTemporary, value);
        }

        public DelegateCommand SaveAllTests
        {
            get => saveAllTests;
            set => SetProperty(ref saveAllTests, value);
        }

        public DelegateCommand SaveSelectedTest
        {
            get => saveSelectedTest;
            set => SetProperty(ref saveSelectedTest, value);
        }

        public TestType SelectedModule
        {
            get => selectedModule;
            set => SetProperty(ref selectedModule, value);
        }

        /// <summary>
        ///     Selected test is must be in one copy to avoid show and save the same test with data
        /// </summary>
        public SingleTestInSessionListViewModel SelectedTest
        {
            get => selectedTest;
            set
            {
                // prevent update to same value
                if (SetProperty(ref selectedTest, value))
                {
                    if (selectedTest != null)
                    {
                        selectedTest.IsSelected = true;
                    }

                    if (selectedTest is SingleTestInSessionListViewModel viewModel)
                    {
                        // Makes this row's test the main one in PresentedTestService and remembers
                        // it for its TestType. Remembering it also sets SelectedModule.
                        presentedTestService.SelectMain(viewModel.StagingTest);
                        StoreSelectedTestForSpecificModule(viewModel);
                    }

                    if (selectedTest == null)
                    {
                        // Clearing the selection also clears the main test.
                        presentedTestService.SelectMain(null);
                    }

                    // SaveSelectedTest can run only while a row is selected.
                    SaveSelectedTest?.RaiseCanExecuteChanged();
                }
            }
        }

        public SidebarCommands SidebarCommands
        {
            get => sidebarCommands;
            set => SetProperty(ref sidebarCommands, value);
        }


        /// <summary>
        ///     This method creates visible empty test for each of registered <see cref="T:ObdeVex.Model.StagingTest" />
        /// </summary>
        public void CreateEmptyTestForEachActiveEmptyTestProviderForSpecificSession()
        {
            // Each created test is appended and selected in turn, so the last one created ends up
            // selected and remembered for its type.
            foreach (StagingTest stagingTest in emptyTestService.CreateEmptyTestForEachActiveEmptyTestProvider())
            {
                var singleTest =
                    new SingleTestInSessionListViewModel(stagingTest, testLoader, false, testColorProvider);

                TestsViewModels.Add(singleTest);
                SelectedTest = singleTest;
            }
            // New tests can turn SaveAllTests on, since it is enabled only while the list is
            // non-empty.
            SaveAllTests.RaiseCanExecuteChanged();
        }


        /// <summary>
        ///     This method is used to initial load of the existed test in opened session
        /// </summary>
        public void ShowAllTestsOnSessionList()
        {
            // The list is cleared even when there is no patient, so switching to no patient
            // empties the sidebar.
            TestsViewModels.Clear();
            // No patient means nothing to list.
            if (database.SelectedPatient == null)
            {
                return;
            }

            // Walks every session of the patient and every test in each session. A test whose data
            // TryGetTestType does not recognize is skipped without a row.
            foreach (ISession session in sessionReader.Get(database.SelectedPatient))
            foreach (ITest test in testReader.Get(session))
            {
                if (testLoader.TryGetTestType(test.Data, out TestType testType))
                {
                    StagingTest stagingTest = stagingTestBuilder.Build(test.Data, database.SelectedPatient,
                        session, database.SelectedExaminer, test.Name);

                    // Stored tests are read-only and wrapped with isSaved true, so their rows do
                    // not allow date editing and Save skips them.
                    stagingTest.IsReadOnly = true;

                    var singleTest = new SingleTestInSessionListViewModel(stagingTest, testLoader, true, testColorProvider);

                    TestsViewModels.Add(singleTest);
                }
            }
        }

        /// <summary>
        /// Leaves every dependency null; it builds no list and subscribes to nothing.
        /// </summary>
        protected SessionListViewModel()
        {
        }


        /// <summary>
        /// Database module leaves the selection alone. Both immittance modules map to Tympanometry
        /// and every other module maps to Audiometry.
        /// </summary>
        private void ChangeModuleHandler(ModuleType moduleType)
        {
            if (moduleType == ModuleType.Database)
            {
                return;
            }

            var testType = TestType.Audiometry;
            if (moduleType == ModuleType.ImmitanceTymp || moduleType == ModuleType.ImmitanceReflex)
            {
                testType = TestType.Tympanometry;
            }

            // A remembered row wins. Otherwise the first row of that type is used, or null if
            // there is none, which also clears the main test. For example, switching to
            // ImmitanceReflex with nothing remembered picks the first Tympanometry row.
            if (selectedTestForEachModule.ContainsKey(testType))
            {
                SelectedTest = selectedTestForEachModule[testType];
            }
            else
            {
                SelectedTest = TestsViewModels.FirstOrDefault(x => x.TestType == testType);
            }

            // Set here as well because selecting a null row does not update SelectedModule.
            SelectedModule = testType;
        }

        private void CreateAndSelectNewSingleTestViewModelAccordingToTest(StagingTest test)
        {
            var viewModel = new SingleTestInSessionListViewModel(test, testLoader, false, testColorProvider);
            TestsViewModels.Add(viewModel);
            SelectedTest = viewModel;
            // The new row may enable SaveAllTests, which requires a non-empty list.
            SaveAllTests.RaiseCanExecuteChanged();
        }

        private void CreateEmptyTests()
        {
            if (database.SelectedPatient == null)
            {
                return;
            }

            CreateEmptyTestForEachActiveEmptyTestProviderForSpecificSession();
        }

        private void DatabaseOnPatientChanged(IPatient arg1, IPatient arg2)
        {
            // Both patient arguments are ignored; the list is rebuilt from
            // database.SelectedPatient.
            RefreshSessionList();
        }

        private void HandleReadingCollectionChanged(StagingTest test)
        {
            // The row is found by StagingTest reference. Changed readings mark it unsaved so Save
            // handles it again, and its displayed source type is refreshed.
            SingleTestInSessionListViewModel testModel =
                TestsViewModels.FirstOrDefault(t => t.StagingTest == test);
            if (testModel != null)
            {
                testModel.IsSaved = false;
                testModel.TestSourceType = test.TestSourceType;
            }
        }


        private void HandleSaveTestProcess(SingleTestInSessionListViewModel test, bool prepareTestBeforeSave = true)
        {
            // Null and already saved rows are skipped, so SaveAllTests writes only the unsaved
            // ones.
            if (test == null || test.IsSaved)
            {
                return;
            }

            if (prepareTestBeforeSave)
            {
                storageService.PrepareTestBeforeSave(test.StagingTest);
            }

            bool successfulSave = storageService.TrySave(test.StagingTest);
            if (!successfulSave)
            {
                // A failed save leaves IsSaved false, so the row can be saved again later.
                return;
            }

            test.IsSaved = true;
            test.RefreshView();

            // After a successful save, when the storage service asks for a new test and an empty
            // test of the same type is available, a new row is added and selected.
            if (storageService.RequiredNewTest && emptyTestService.TryGetEmptyTest(test.TestType, out StagingTest emptyTest))
            {
                CreateAndSelectNewSingleTestViewModelAccordingToTest(emptyTest);
            }
        }

        private void InitializeCommands()
        {
            // Each command keeps its own local flag, captured by its lambdas, and checks it in
            // CanExecute.
            bool isCopySelectedRuns = false;

            CopySelectedToTemporary = new DelegateCommand(() =>
            {
                isCopySelectedRuns = TryCopySelected();
            }, () => !isCopySelectedRuns);

            bool saveSelectedTestRuns = false;
            SaveSelectedTest = new DelegateCommand(() =>
            {
                saveSelectedTestRuns = true;
                try
                {
                    HandleSaveTestProcess(SelectedTest);
                }
                finally
                {
                    // The finally block resets the flag even when saving throws.
                    saveSelectedTestRuns = false;
                }
            }, () => !saveSelectedTestRuns && SelectedTest != null);

            bool saveAllTestsRuns = false;
            SaveAllTests = new DelegateCommand(() =>
            {
                saveAllTestsRuns = true;
                try
                {
                    // Works on a snapshot because HandleSaveTestProcess can add rows to
                    // TestsViewModels, and enumerating the live collection would then throw.
                    var sessionLists = TestsViewModels.ToList();
                    foreach (SingleTestInSessionListViewModel test in sessionLists)
                    {
                        // Only the selected row passes true, so only it goes through
                        // PrepareTestBeforeSave.
                        HandleSaveTestProcess(test, SelectedTest == test);
                    }
                }
                finally
                {
                    saveAllTestsRuns = false;
                }
            }, () => !saveAllTestsRuns && TestsViewModels.Any());
        }

        private void IsCheckedObserver(object sender, PropertyChangedEventArgs e)
        {
            // Only IsChecked changes matter: a checked row's test is added to the presented tests,
            // and an unchecked one is removed.
            if (e.PropertyName == nameof(SingleTestInSessionListViewModel.IsChecked))
            {
                SingleTestInSessionListViewModel test = sender as SingleTestInSessionListViewModel;
                if (test != null)
                {
                    if (test.IsChecked)
                    {
                        presentedTestService.AddTest(test.StagingTest);
                    }
                    else
                    {
                        presentedTestService.RemoveTest(test.StagingTest);
                    }
                }
            }
        }


        /// <summary>
        /// Attaches the IsChecked handler to added rows and detaches it from removed or replaced
        /// ones, whose tests are also removed from the presented set.
        /// </summary>
        private void ManageObservers(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (object item in e.NewItems)
                    {
                        ((SingleTestInSessionListViewModel)item).PropertyChanged += IsCheckedObserver;
                    }

                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Reset:
                    // OldItems may be null, as for the Reset raised by Clear, hence the guard.
                    if (e.OldItems != null)
                    {
                        foreach (SingleTestInSessionListViewModel item in e.OldItems)
                        {
                            item.PropertyChanged -= IsCheckedObserver;
                            presentedTestService.RemoveTest(item.StagingTest);
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Replace:
                    foreach (SingleTestInSessionListViewModel item in e.OldItems)
                    {
                        item.PropertyChanged -= IsCheckedObserver;
                        presentedTestService.RemoveTest(item.StagingTest);
                    }

                    foreach (object item in e.NewItems)
                    {
                        ((SingleTestInSessionListViewModel)item).PropertyChanged += IsCheckedObserver;
                    }

                    break;
            }
        }

        private void NewDownloadedStagingTestCreatedHandler(StagingTest test)
        {
            CreateAndSelectNewSingleTestViewModelAccordingToTest(test);
        }

        private void PresentedTestService_VisibleTestRemoved(object sender, StagingTest e)
        {
            if (TestsViewModels != null)
            {
                SingleTestInSessionListViewModel testViewModel =
                    TestsViewModels.FirstOrDefault(vm => vm.StagingTest == e);
                if (testViewModel != null)
                {
                    // Unchecking the row clears its brush and, through IsCheckedObserver, calls
                    // RemoveTest for the same test again.
                    testViewModel.IsChecked = false;
                }
            }
        }
        
        private void RefreshSessionList()
        {
            // Invoke runs the rebuild on the UI thread and waits for it, because the collection is
            // bound to the view.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // The rebuilt list holds new items, so the remembered ones are dropped.
                selectedTestForEachModule.Clear();
                // Old visible tests are dropped before the rows holding them are replaced.
                presentedTestService.RemoveAllVisibleTests();
                ShowAllTestsOnSessionList();
                CreateEmptyTests();
                // An existing main test is kept; otherwise the first row's test, if any, becomes
                // main.
                if (presentedTestService.MainTest == null)
                {
                    presentedTestService.SelectMain(TestsViewModels.FirstOrDefault()?.StagingTest);
                }
            });
        }

        private void SelectedTestProviderOnSelectedTestChangedEvent(object sender, StagingTest test)
        {
            // Yields null when the test has no row, which clears the selection. The setter then
            // calls SelectMain with the same test, and SetProperty stops further repeats once
            // SelectedTest already holds that row.
            SelectedTest = TestsViewModels.FirstOrDefault(x => x.StagingTest == test);
        }

        private void StoreSelectedTestForSpecificModule(SingleTestInSessionListViewModel test)
        {
            SelectedModule = test.TestType;
            // Overwrites the entry or adds it; either way the type maps to this row.
            if (selectedTestForEachModule.ContainsKey(test.TestType))
            {
                selectedTestForEachModule[test.TestType] = test;
            }
            else
            {
                selectedTestForEachModule.Add(test.TestType, test);
            }
        }

        private bool TryCopySelected()
        {
            var isCopySelectedRuns = true;
            try
            {
                // The scratch target is the first test whose source type is Temporary. Without
                // one, or without a selection, nothing is copied.
                SingleTestInSessionListViewModel temporaryTest = TestsViewModels
                    .FirstOrDefault(x => x.TestSourceType == TestSourceType.Temporary);
                
                if (temporaryTest != null && SelectedTest != null)
                {
                    StagingTest temporaryStagingTest = temporaryTest.StagingTest;
                    // The copy services are tried in order, and the first one that reports success
                    // ends the loop. The temporary test is passed by ref so a copier may swap in a
                    // new StagingTest object.
                    foreach (ITestResultsCopyService copier in testResultCopyServices)
                    {
                        if (copier != null && copier.TryCopyTestResults(SelectedTest.StagingTest, ref temporaryStagingTest))
                        {
                            break;
                        }
                    }

                    // The possibly replaced test is written back to the temporary row.
                    temporaryTest.StagingTest = temporaryStagingTest;
                }
            }
            finally
            {
                isCopySelectedRuns = false;

                // The toast sits in finally, so it shows even when nothing was copied or a copier
                // threw.
                ToastNotification toast = ToastNotificationBuilder.Init()
                    .SetTitle(ObdeVex.I18nResources.Properties.Resources.Audiometry)
                    .SetMessage(ObdeVex.I18nResources.Properties.Resources.Record_copied)
                    .SetNotificationType(Notification.Wpf.NotificationType.Success).Build();
                notificationManager.Show(toast);
            }

            return isCopySelectedRuns;
        }
    }
}
