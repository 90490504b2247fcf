/*
 * Lets the user search Cority users by first name, last name, id and login name, and pick one as
 * the examiner for outgoing audiometry data. The chosen user is written to the shared
 * SendAudiometryDataService, and when remembering the last used examiner is on, its id is
 * persisted through the configuration service. At construction a previously saved id is looked up
 * so the examiner is restored without a new search. All searches and the restore go through one
 * RequestQueryBuilder, which works because Build clears it after each call.
 */
using Bralera.Common.Logging;
using Bralera.CorityIntegration.Infrastructure;
using Bralera.CorityIntegration.Infrastructure.Consumer;
using Bralera.CorityIntegration.Infrastructure.Providers;
using Bralera.CorityIntegration.Model.User;
using Bralera.CorityIntegration.Services.User;
using Bralera.UserNotification.WPF;
using CorityAPI.Integration.Module.Configuration;
using CorityAPI.Integration.Module.Providers;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace CorityAPI.Integration.Module.ViewModels
{
    public class ExaminerFilterViewModel : BindableBase
    {
        private readonly CorityConfigurationService corityConfigurationService;
        private readonly SendAudiometryDataService sendAudiometryDataService;
        private readonly UserCorityWebRequest userCorityWebRequest;
        private string firstName;
        private string id;
        private string lastName;
        private string loginName;
        private bool rememberLastUsedExaminer;
        private ICommand resetCommand;
        private bool searchingInProgress;

        private UserModel selectedExaminer;

        private string selectedExaminerFullName;
        private ICommand takeFilteredExaminers;

        public ExaminerFilterViewModel(
            ITokenProvider tokenProvider,
            ICorityUrlProvider corityURLProvider,
            RequestQueryBuilder requestQueryBuilder,
            SendAudiometryDataService sendAudiometryDataService,
            CorityConfigurationService corityConfigurationService,
            ILogger logger,
            MessageBoxNotificationService notificaitonService)
        {
            // The user consumer and request wrapper are built here, pairing UserModel records with
            // the UserResponse envelope.
            var corityAPIConsumerUsers = new CorityAPIConsumer<UserModel, UserResponse>(
                tokenProvider,
                corityURLProvider,
                logger, 
                notificaitonService);
            userCorityWebRequest = new UserCorityWebRequest(corityAPIConsumerUsers);

            this.sendAudiometryDataService = sendAudiometryDataService;

            // Without a configuration service, neither the saved examiner nor the remember setting
            // is loaded.
            if (corityConfigurationService != null)
            {
                this.corityConfigurationService = corityConfigurationService;
                // This async void call runs until its first await and then returns, so the
                // constructor finishes before the lookup completes and the examiner appears later.
                SetSelectedExaminerIfIdExist(corityConfigurationService, requestQueryBuilder);
                // Assigning through the property runs its setter: a stored true differs from the
                // default false, so the setting is saved again; a stored false changes nothing and
                // saves nothing.
                RememberLastUsedExaminer = corityConfigurationService.RememberLastUsedExaminer;
            }

            InitializeCommands(tokenProvider, corityURLProvider, requestQueryBuilder);
        }

        public string FirstName
        {
            get { return firstName; }
            set { SetProperty(ref firstName, value); }
        }

        public string Id
        {
            get { return id; }
            set { SetProperty(ref id, value); }
        }

        public string LastName
        {
            get { return lastName; }
            set { SetProperty(ref lastName, value); }
        }

        public string LoginName
        {
            get { return loginName; }
            set { SetProperty(ref loginName, value); }
        }

        public bool RememberLastUsedExaminer
        {
            get { return rememberLastUsedExaminer; }

            set
            {
                // SetProperty returns true only on a real change, so assigning the same value
                // again writes nothing to configuration.
                if (SetProperty(ref rememberLastUsedExaminer, value))
                {
                    corityConfigurationService.SaveRememberLastUsedExaminerSetting(value.ToString());

                    // Turning the option on persists the current examiner's id at once if one is
                    // chosen; turning it off clears the stored id so nothing is restored next
                    // time.
                    if (value && sendAudiometryDataService.SelectedExaminer != null)
                    {
                        corityConfigurationService.SaveExaminerId(sendAudiometryDataService.SelectedExaminer.id.ToString());
                    }
                    else if (!value)
                    {
                        corityConfigurationService.SaveExaminerId(string.Empty);
                    }
                }
            }
        }

        public ICommand ResetCommand
        {
            get { return resetCommand; }
            set { SetProperty(ref resetCommand, value); }
        }

        public bool SearchingInProgress
        {
            get { return searchingInProgress; }

            set
            {
                SetProperty(ref searchingInProgress, value);
            }
        }

        public UserModel SelectedExaminer
        {
            get { return selectedExaminer; }

            set
            {
                if (SetProperty(ref selectedExaminer, value))
                {
                    // Setting null updates only this property; the shared service keeps its
                    // examiner.
                    if (value != null)
                    {
                        SetCurrentExaminer(value);
                    }
                }
            }
        }

        public string SelectedExaminerFullName
        {
            get { return selectedExaminerFullName; }
            set { SetProperty(ref selectedExaminerFullName, value); }
        }

        public ICommand TakeFilteredUsers
        {
            get { return takeFilteredExaminers; }
            set { SetProperty(ref takeFilteredExaminers, value); }
        }

        public ObservableCollection<UserModel> Users { get; set; } = new ObservableCollection<UserModel>();

        private void InitializeCommands(ITokenProvider tokenProvider, ICorityUrlProvider corityURLProvider, RequestQueryBuilder requestQueryBuilder)
        {
            TakeFilteredUsers = new DelegateCommand(async () =>
            {
                // The query is built from whichever search fields are filled in; WithFilter drops
                // blank fields, and if all are blank the query is an empty string.
                SearchingInProgress = true;

                var requestResult = requestQueryBuilder
                            .WithFilter("firstName", FirstName)
                            .WithFilter("lastName", LastName)
                            .WithFilter("id", Id)
                            .WithFilter("loginName", LoginName)
                            .Build();

                var result = await userCorityWebRequest.GetAsync(requestResult);

                // A null response or a missing record list leaves the previous results on screen
                // instead of clearing them.
                if (result?.records != null)
                {
                    Users.Clear();
                    Users.AddRange(new ObservableCollection<UserModel>(result.records));
                }

                SearchingInProgress = false;
            });

            // Clears the search inputs and results but leaves the selected examiner as it is.
            ResetCommand = new DelegateCommand(() =>
            {
                Id = string.Empty;
                LoginName = string.Empty;
                LastName = string.Empty;
                FirstName = string.Empty;
                Users.Clear();
            });
        }

        private void SetCurrentExaminer(UserModel value)
        {
            // Does nothing when the service already holds this examiner.
            if (sendAudiometryDataService.SelectedExaminer != value)
            {
                sendAudiometryDataService.SelectedExaminer = value;

                if (sendAudiometryDataService.SelectedExaminer != null)
                {
                    // Display text is "id: fullName"; for example, id 42 with full name X gives
                    // "42: X".
                    SelectedExaminerFullName = sendAudiometryDataService.SelectedExaminer.id + ": " + sendAudiometryDataService.SelectedExaminer.fullName;

                    if (RememberLastUsedExaminer)
                    {
                        corityConfigurationService.SaveExaminerId(sendAudiometryDataService.SelectedExaminer.id.ToString());
                    }
                }
                else
                { SelectedExaminerFullName = string.Empty; }
            }
        }

        /// <summary>
        /// Restores the saved examiner by querying Cority for its id; it sets the shared service
        /// and the full name but not SelectedExaminer itself.
        /// </summary>
        private async void SetSelectedExaminerIfIdExist(CorityConfigurationService corityConfigurationService, RequestQueryBuilder requestQueryBuilder)
        {
            var id = corityConfigurationService.SelectedExaminerId;
            if (!string.IsNullOrWhiteSpace(id))
            {
                var requestString = requestQueryBuilder
                      .WithFilter("id", id)
                      .Build();

                var filteredExaminer = await userCorityWebRequest.GetAsync(requestString);

                // Only an exact single match is accepted; zero or several records leave no
                // examiner restored.
                if (filteredExaminer?.records != null && filteredExaminer.records.Count == 1)
                {
                    SetCurrentExaminer(filteredExaminer.records[0]);
                }
            }
        }
    }
}
