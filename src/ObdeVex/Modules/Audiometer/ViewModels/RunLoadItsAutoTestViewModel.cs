/*
 * Popup view model that runs an external automatic audiometry test and stages its result. When the
 * runner returns a test, the test is serialized, built into a staging test for the selected
 * patient and examiner in a new session, published and made the main presented test. The popup
 * closes after every run that completes, with or without a result. MouseDown raises the LoadIt and
 * auto-test windows, centred on the main window.
 */
using System.Windows;
using System.Windows.Input;
using Bralera.DataProvider;
using Bralera.DataProvider.Factories;
using Bralera.Hardware.Common.LoadItWrapper;
using ObdeVex.Common.DatabaseProviders;
using ObdeVex.Common.Services;
using ObdeVex.Model.Audiometry;
using ObdeVex.Modules.Audiometer.Services;
using ObdeVex.Modules.Common.Events;
using ObdeVex.Modules.Common.Model;
using Prism.Commands;
using Prism.Events;

namespace ObdeVex.Modules.Audiometer.ViewModels {
    public class RunLoadItsAutoTestViewModel : Obdevex.Common.Popup.PopupBindableBase {
        private readonly AudiogramParser audiogramParser;
        private readonly IDatabase database;
        private readonly IEventAggregator eventAggregator;
        private readonly ExternalAutoTestRunner externalAutoTestRunner;
        private readonly PresentedTestService presentedTestService;
        private readonly ISessionFactory sessionFactory;
        private readonly StagingTestBuilder stagingTestBuilder;

        public RunLoadItsAutoTestViewModel(ExternalAutoTestRunner externalAutoTestRunner,
                                           ISessionFactory sessionFactory, StagingTestBuilder stagingTestBuilder,
                                           AudiogramParser audiogramParser, IDatabaseProvider databaseProvider,
                                           IEventAggregator eventAggregator, PresentedTestService presentedTestService) {
            // Can run before the fields are assigned, because the command lambdas read the fields
            // only when they execute, not when they are created.
            InitializeCommands();

            this.externalAutoTestRunner = externalAutoTestRunner;
            this.sessionFactory = sessionFactory;
            this.stagingTestBuilder = stagingTestBuilder;
            this.audiogramParser = audiogramParser;
            this.eventAggregator = eventAggregator;
            this.presentedTestService = presentedTestService;
            // Null when no provider is supplied; it is read only after a test has been returned.
            database = databaseProvider?.Database;
        }

        public ICommand DoWork { get; set; }
        public ICommand MouseDown { get; private set; }

        public override void PopupCloseRequested() {
            ClosePopup();
        }

        private void InitializeCommands() {
            DoWork = new DelegateCommand(async () => {
                // Resumes on the captured context, so the staging, publishing and ClosePopup calls
                // run on the thread that started the command.
                var test = await externalAutoTestRunner.RunAsync().ConfigureAwait(true);

                // A null result means nothing is staged, but the popup still closes below.
                if (test != null) {
                    var session = sessionFactory.CreateNewSession();
                    var stagingTest = stagingTestBuilder.Build(audiogramParser.Serialize(test), database.SelectedPatient, session, database.SelectedExaminer);

                    // The null-conditional call skips publishing if GetEvent returns null;
                    // selecting the main test still happens.
                    eventAggregator.GetEvent<NewDownloadedStagingTestCreated>()?.Publish(stagingTest);
                    presentedTestService.SelectMain(stagingTest);
                }
                // Reached with or without a test, so every completed run ends by closing the
                // popup.
                ClosePopup();
            });

            // Both windows are raised using the same centre point: the main window's Left plus
            // half its Width, and Top plus half its Height, truncated to int.
            MouseDown = new DelegateCommand(() => {
                var mainWindowCenterX = (int)(Application.Current.MainWindow.Left + Application.Current.MainWindow.Width / 2d);
                var mainWindowCenterY = (int)(Application.Current.MainWindow.Top + Application.Current.MainWindow.Height / 2d);
                LoadItInvoker.TryBringLoadItToFront(mainWindowCenterX, mainWindowCenterY);
                LoadItInvoker.TryBringAutoTestWindowToFront(mainWindowCenterX, mainWindowCenterY);
            });
        }
    }
}
