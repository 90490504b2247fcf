/*
 * Searches Cority employees by first name, last name, id and employee number and lists the matches
 * in Employees. TakeFilteredEmployees builds a filtered query, fetches the records through
 * EmployeeCorityWebRequest and replaces the list, while ResetCommand clears the filters and the
 * list. Selecting an employee copies it into the shared SendAudiometryDataService as
 * CurrentEmployee, which CorityIntegrationViewModel requires before sending a test, and shows that
 * employee's full name.
 */
using Bralera.Common.Logging;
using Bralera.CorityIntegration.Infrastructure.Consumer;
using Bralera.CorityIntegration.Infrastructure.Providers;
using Bralera.CorityIntegration.Model.Employee;
using Bralera.CorityIntegration.Services.Employee;
using Bralera.UserNotification.WPF;
using CorityAPI.Integration.Module.Providers;
using Prism.Commands;
using Prism.Mvvm;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace CorityAPI.Integration.Module.ViewModels
{
    public class EmployeeFilterViewModel : BindableBase
    {
        private readonly EmployeeCorityWebRequest employeeCorityWebRequest;
        private readonly SendAudiometryDataService sendAudiometryDataService;
        private string currentEmployeeFullName;
        private string firstName;
        private string id;
        private string lastName;
        private string number;
        private ICommand resetCommand;
        private bool searchingInProgress;
        private EmployeeModel selectedEmployee;
        private ICommand takeFilteredEmployees;

        public ObservableCollection<EmployeeModel> Employees { get; set; } = new ObservableCollection<EmployeeModel>();

        public EmployeeFilterViewModel(
            ITokenProvider tokenProvider,
            ICorityUrlProvider corityURLProvider,
            RequestQueryBuilder requestQueryBuilder,
            SendAudiometryDataService sendAudiometryDataService,
            ILogger logger,
            MessageBoxNotificationService notificationService)
        {
            // The request object and its API consumer are built here from the injected token and
            // URL providers, logger and notification service, not resolved from the container.
            employeeCorityWebRequest = new EmployeeCorityWebRequest(new CorityAPIConsumer<EmployeeModel, EmployeeResponse>(tokenProvider, corityURLProvider, logger, notificationService));
            this.sendAudiometryDataService = sendAudiometryDataService;

            InitializeCommands(tokenProvider, corityURLProvider, requestQueryBuilder);
        }

        public string CurrentEmployeeFullName
        {
            get => currentEmployeeFullName;
            set => SetProperty(ref currentEmployeeFullName, value);
        }

        public string FirstName
        {
            get => firstName;
            set => SetProperty(ref firstName, value);
        }

        public string Id
        {
            get => id;
            set => SetProperty(ref id, value);
        }

        public string LastName
        {
            get => lastName;
            set => SetProperty(ref lastName, value);
        }

        public string Number
        {
            get => number;
            set => SetProperty(ref number, value);
        }

        public ICommand ResetCommand
        {
            get => resetCommand;
            set => SetProperty(ref resetCommand, value);
        }

        public bool SearchingInProgress
        {
            get => searchingInProgress;
            set => SetProperty(ref searchingInProgress, value);
        }

        public EmployeeModel SelectedEmployee
        {
            get => selectedEmployee;
            set
            {
                // Only a changed, non-null selection updates the shared current employee; clearing
                // the selection leaves the previous employee in place.
                if (SetProperty(ref selectedEmployee, value) && value != null)
                {
                    SetCurrentEmployee(value);
                }
            }
        }

        public ICommand TakeFilteredEmployees { get => takeFilteredEmployees; set => SetProperty(ref takeFilteredEmployees, value); }

       

        private void InitializeCommands(
            ITokenProvider tokenProvider,
            ICorityUrlProvider corityURLProvider,
            RequestQueryBuilder requestQueryBuilder)
        {
            TakeFilteredEmployees = new DelegateCommand(async () =>
            {
                SearchingInProgress = true;
                // Each filter maps one input field to its API field name, and the query is built
                // fresh from the current field values on every search.
                var query = requestQueryBuilder.WithFilter("firstName", FirstName)
                    .WithFilter("lastName", LastName)
                    .WithFilter("id", Id)
                    .WithFilter("employeeNumber", Number)
                    .Build();
                var response = await employeeCorityWebRequest.GetAsync(query);

                // When the response or its records are null, the previous results stay in the
                // list.
                if (response?.records != null)
                {
                    // Existing results are cleared first so the list shows only the latest search.
                    Employees.Clear();

                    Employees.AddRange(
                        new ObservableCollection<EmployeeModel>(response.records));
                }
                // Cleared only after the request returns, so the flag stays set while the search
                // is running.
                SearchingInProgress = false;
            });

            // Clears only the filter fields and the result list; SelectedEmployee and the shared
            // current employee keep their values.
            ResetCommand = new DelegateCommand(() =>
            {
                Id = string.Empty;
                Number = string.Empty;
                LastName = string.Empty;
                FirstName = string.Empty;
                Employees.Clear();
            });
        }

        private void SetCurrentEmployee(EmployeeModel value)
        {
            // Skips the update when the same employee is chosen again, leaving the shown name as
            // it is.
            if (sendAudiometryDataService.CurrentEmployee != value)
            {
                sendAudiometryDataService.CurrentEmployee = value;

                // From the SelectedEmployee setter the value is never null, so there the full name
                // branch is the one taken.
                if (sendAudiometryDataService.CurrentEmployee != null)
                {
                    CurrentEmployeeFullName = sendAudiometryDataService.CurrentEmployee.fullName;
                }
                else
                {
                    CurrentEmployeeFullName = string.Empty;
                }
            }
        }
    }
}
