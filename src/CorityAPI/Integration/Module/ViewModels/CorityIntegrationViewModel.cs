/*
 * Backs the main integration view with two commands that each obtain an audiometry test and send
 * it to the Cority database. SendDataToCorityDatabase downloads the results from the device
 * service, and StartExternalTestCommand retrieves a test from LoadItTestProvider. Both first
 * require that the shared SendAudiometryDataService holds a current employee and a selected
 * examiner, and EmployeeFilterViewModel is what sets that employee. Both then pass the test
 * through SendAudiometryTest, which refuses tests without readings and reports the service's
 * result in a message box. Two flags mark a running operation, and CanLoadExternalTestInProgress
 * also drives whether the external test command can execute.
 */
using ObdeVex.Common.Tools;
using ObdeVex.Model.Audiometry;
using CorityAPI.Integration.Module.Providers;
using Prism.Commands;
using Prism.Mvvm;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace CorityAPI.Integration.Module.ViewModels
{
    public class CorityIntegrationViewModel : BindableBase
    {
        private readonly IAudiometryTestFromDeviceService audiometyTestFromDeviceService;
        private readonly LoadItTestProvider loadItTestProvider;
        private readonly SendAudiometryDataService sendAudiometryDataService;
        private bool canLoadExternalTestInProgress;
        private bool isDataSendInProgress;
        private ICommand sendDataToCorityDatabase;
        
        private ICommand startExternalTestCommand;

        public CorityIntegrationViewModel(
            SendAudiometryDataService sendAudiometryDataService,
            LoadItTestProvider loadItTestProvider,
            IAudiometryTestFromDeviceService audiometyTestFromDeviceService)
        {
            this.sendAudiometryDataService = sendAudiometryDataService;
            this.loadItTestProvider = loadItTestProvider;
            this.audiometyTestFromDeviceService = audiometyTestFromDeviceService;
            // Starting as true keeps the external test command enabled when the view is first
            // shown, because its CanExecute follows this flag.
            CanLoadExternalTestInProgress = true;
            InitializeCommands();
        }

        public bool CanLoadExternalTestInProgress
        {
            get => canLoadExternalTestInProgress;
            set => SetProperty(ref canLoadExternalTestInProgress, value);
        }

        public bool IsDataSendInProgress
        {
            get => isDataSendInProgress;
            set => SetProperty(ref isDataSendInProgress, value);
        }

        public ICommand SendDataToCorityDatabase
        {
            get => sendDataToCorityDatabase;
            set => SetProperty(ref sendDataToCorityDatabase, value);
        }

        public ICommand StartExternalTestCommand
        {
            get => startExternalTestCommand;
            set => SetProperty(ref startExternalTestCommand, value);
        }

        /// <summary>
        /// Returns true when something is missing, so callers show the warning and stop on true.
        /// </summary>
        private bool CheckIfExaminerAndPatientChosen()
        {
            return sendAudiometryDataService.CurrentEmployee == null ||
                   sendAudiometryDataService.SelectedExaminer == null;
        }

        

        private void InitializeCommands()
        {
            SendDataToCorityDatabase = new DelegateCommand(async () =>
            {
                if (CheckIfExaminerAndPatientChosen())
                {
                    MessageBox.Show("Please select an employee and an examiner before a test",
                        "Warning!", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                try
                {
                    IsDataSendInProgress = true;
                    // The device service returns a tuple, and only its test part is used; a null
                    // test means nothing is sent and no message appears.
                    var result = (await audiometyTestFromDeviceService.TryGetDownloadResultsAsAudiometryTest()).test;

                    if (result != null)
                    {
                        await SendAudiometryTest(result);
                    }
                }
                catch (System.Exception)
                {
                    // A download that throws (a USB fault or bad data) must not escape this
                    // async command.
                    MessageBox.Show("Data has not been sent!",
                        "Warning!", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                finally
                {
                    // Runs after success, an empty test and a caught exception alike, so the
                    // in-progress flag is always cleared.
                    IsDataSendInProgress = false;
                }
            });

            StartExternalTestCommand = new DelegateCommand(async () =>
            {
                if (CheckIfExaminerAndPatientChosen())
                {
                    MessageBox.Show("Please select an employee and an examiner before a test",
                        "Warning!", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                try
                {
                    // Clearing the flag disables the command through ObservesCanExecute, which
                    // blocks a second run while a test is being retrieved.
                    CanLoadExternalTestInProgress = false;

                    var result = await loadItTestProvider.RetrieveAudiometryTest();

                    if (result != null)
                    {
                        await SendAudiometryTest(result);
                    }
                }
                finally
                {
                    // Re-enables the command however the retrieval ends, including when it throws.
                    CanLoadExternalTestInProgress = true;
                }
            }).ObservesCanExecute(() => CanLoadExternalTestInProgress);
        }

        /// <summary>
        /// A test counts as empty when ReadingSets is null or no set holds a reading; with two
        /// sets, one with null Readings and one with three readings, the result is false.
        /// </summary>
        private bool IsAudiometryTestEmpty(AudiometryTest audiometryTest)
        {
            if (audiometryTest.ReadingSets == null)
            {
                return true;
            }

            foreach (var readingSet in audiometryTest.ReadingSets)
            {
                if (readingSet.Readings != null && readingSet.Readings.Any())
                {
                    return false;
                }
            }

            return true;
        }

        private async Task SendAudiometryTest(AudiometryTest audiometryTest)
        {
            if (IsAudiometryTestEmpty(audiometryTest))
            {
                MessageBox.Show("Data has not been sent!",
                    "Warning!", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            var result = await sendAudiometryDataService.SendDataToCorityDatabaseAsync(audiometryTest);
            // Only Success and Warning results show a message here; any other result type ends
            // without one.
            if (result.Type == ESendDataResultType.Success)
            {
                MessageBox.Show(result.Message, "Success!");
            }
            else if (result.Type == ESendDataResultType.Warning)
            {
                MessageBox.Show(result.Message, "Warning!",
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
    }
}
