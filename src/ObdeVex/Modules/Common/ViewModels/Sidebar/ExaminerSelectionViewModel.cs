/*
 * Holds the sidebar's examiner name and its auto-test flag. The constructor picks the starting
 * name from the selected session's recorded examiners or from the database selection, then
 * subscribes to three events: database examiner changes and main test changes rewrite
 * ExaminerName, and the runner's running flag is copied into IsAutoTestRunning. The details
 * command builds an ExaminerDetailsViewModel from the injected services and pops it, so most
 * constructor parameters serve only that popup.
 */
using Obdevex.Common.Popup;
using Bralera.DataProvider;
using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.Cryptography;
using Bralera.DataProvider.Validators;
using ObdeVex.Common.DatabaseProviders;
using ObdeVex.Common.Services;
using ObdeVex.Common.TestRunner;
using ObdeVex.I18nResources.Properties;
using ObdeVex.Model;
using ObdeVex.Modules.Common.Model;
using ObdeVex.Modules.Common.Popup.Abstract;
using AutoMapper;
using Prism.Commands;
using Prism.Mvvm;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;

namespace ObdeVex.Modules.Common.ViewModels.Sidebar
{
    /// <summary>
    /// Shows the examiner name for the sidebar, taken from the presented test when one is shown and
    /// from the database selection otherwise.
    /// </summary>
    public class ExaminerSelectionViewModel : BindableBase
    {
        /// <summary>
        /// Null when the provider or its Database is null; later reads use ?. or sit behind a null
        /// check.
        /// </summary>
        private readonly Bralera.DataProvider.IDatabase database;

        private string examinerName;

        private bool isAutoTestRunning;

        /// <summary>
        /// Read in Database_ExaminerChanged to check whether the main test is read-only.
        /// </summary>
        private readonly PresentedTestService presentedTestService;

        private readonly Runner runner;

        public ExaminerSelectionViewModel(
            IPopupController popupController,
            IDatabaseProvider databaseProvider,
            IUserReader userReader,
            IUserDeleter userDeleter,
            IUserCreator userCreator,
            PresentedTestService presentedTestService,
            Runner runner,
            IMapper mapper,
            PasswordEncoder passwordEncoder,
            IUserPasswordValidator userPasswordValidator,
            IExaminerReader examinerReader)
        {
            this.database = databaseProvider?.Database;

            this.presentedTestService = presentedTestService;

            // A session with recorded examiners shows the first one; otherwise the database's
            // selected examiner is used.
            if (this.database?.SelectedSession != null && examinerReader != null)
            {
                var examiners = examinerReader.Get(this.database.SelectedSession, null);

                if (examiners.Length != 0)
                {
                    // Only the first recorded examiner is shown; a session with three examiners
                    // shows the first one's name.
                    this.ExaminerName = examiners.FirstOrDefault().Name;
                }
                else
                {

                    this.ExaminerName = this.database.SelectedExaminer.Name;
                }
            }

            else
            {

                // This branch also runs when the database is null, and then no
                // examiner name is shown.
                this.ExaminerName = this.database?.SelectedExaminer?.Name;
            }

            if (this.database != null)
            {
                this.database.ExaminerChanged += this.Database_ExaminerChanged;
            }

            if (runner != null)
            {
                runner.AutoTestRunningChanged += this.AutoTestRunningChanged;
            }

            // Handlers are attached only after the starting name is set, so that value comes from
            // the branches above and later values come from the handlers.
            if (presentedTestService != null)
            {
                presentedTestService.MainTestChangedEvent += this.PresentedTestService_MainTestChangedEvent;
            }

            // The can-execute predicate is evaluated whenever the command is queried, and this
            // class raises no CanExecuteChanged, so the enabled state follows only from those
            // queries.
            this.OpenExaminerDetailsCommand = new DelegateCommand(
                () =>
                {
                    // Each execution creates a fresh details view model from the captured
                    // constructor arguments rather than reusing one.
                    popupController.Pop(
                                        new ExaminerDetailsViewModel(
                                                                   databaseProvider,
                                                                   userReader,
                                                                   userDeleter,
                                                                   userCreator,
                                                                   mapper,
                                                                   popupController,
                                                                   passwordEncoder,
                                                                   userPasswordValidator));
                },
                () => this.database?.DatabaseType == DatabaseType.Standalone);
        }

        public string ExaminerName
        {
            get => this.examinerName;

            set => this.SetProperty(ref this.examinerName, value);
        }

        public bool IsAutoTestRunning
        {
            get => this.isAutoTestRunning;
            // Written only from the runner's event handler.
            private set => this.SetProperty(ref this.isAutoTestRunning, value);
        }

        public ICommand OpenExaminerDetailsCommand { get; set; }

        /// <summary>
        /// The runner reports the new running state as a bool, which is copied as is.
        /// </summary>
        private void AutoTestRunningChanged(bool obj) => this.IsAutoTestRunning = obj;

        /// <summary>
        /// The event argument is not read; the name is taken again from the database's
        /// SelectedExaminer.
        /// </summary>
        private void Database_ExaminerChanged(IExaminer obj)
        {
            // A read-only test keeps its own examiner on display, so changing the selected
            // examiner does not overwrite it.
            if (this.presentedTestService.MainTest == null || !this.presentedTestService.MainTest.IsReadOnly)
            {

                this.ExaminerName = this.database?.SelectedExaminer?.Name;
            }
        }

        /// <summary>
        /// For example, a test of source type Download carrying its own examiner still shows the
        /// database's selected examiner, while a test of another source type with examiner A shows
        /// A.
        /// </summary>
        private void PresentedTestService_MainTestChangedEvent(object sender, StagingTest e)
        {
            // Downloaded data and an empty selection show the current database examiner instead of
            // the test's examiner.
            if (e == null || e.TestSourceType == TestSourceType.Download)
            {

                this.ExaminerName = this.database?.SelectedExaminer?.Name;
                return;
            }

            // A test without an examiner leaves the previous name in place.
            if (e.Examiner != null)
            {

                this.ExaminerName = e.Examiner.Name;
            }
        }
    }
}
