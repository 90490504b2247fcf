/*
 * Popup view model that downloads one audiometry test from a connected device when DoWork
 * executes. A successful result is logged, serialized, built into a staging test for the selected
 * patient and examiner, published and made the main presented test. A no-device or
 * incompatible-device result shows a warning toast instead. DownloadInProgress is true for the
 * whole attempt, and resetting it to false closes the popup. MouseDown raises the LoadIt window,
 * centred on the application's main window.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Bralera.Common.Logging;
using Bralera.DataProvider;
using Bralera.DataProvider.Factories;
using Bralera.Hardware.Common.LoadItWrapper;
using ObdeVex.Common.DatabaseProviders;
using ObdeVex.Common.Services;
using ObdeVex.Common.Tools.WPF.Toasts;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.Interfacing;
using ObdeVex.Modules.Common.Events;
using ObdeVex.Modules.Common.Model;
using Notification.Wpf;
using Prism.Commands;
using Prism.Events;
using Resources = ObdeVex.I18nResources.Properties.Resources;

namespace ObdeVex.Modules.Audiometer.ViewModels {
    public class DownloadAudiogramDataViewModel : Obdevex.Common.Popup.PopupBindableBase {
        private readonly AudiogramParser audiogramParser;
        private readonly NotificationManagerWrapper notificationManagerWrapper;
        private readonly ISessionFactory sessionFactory;

        /// <summary>
        /// Backing flag. Its property setter closes the popup when the value changes to false.
        /// </summary>
        private bool downloadInProgress;
        private ILogger logger;

        public DownloadAudiogramDataViewModel(IAudiometryTestFromDeviceService audiometryTestFromDeviceService, IDatabaseProvider database,
                                              IEventAggregator eventAggregator, AudiogramParser audiogramParser,
                                              PresentedTestService presentedTestService, StagingTestBuilder stagingTestBuilder,
                                              ILogger logger, ISessionFactory sessionFactory, NotificationManagerWrapper notificationManagerWrapper) {
            this.audiogramParser = audiogramParser;
            this.logger = logger;
            this.sessionFactory = sessionFactory;
            this.notificationManagerWrapper = notificationManagerWrapper;

            // The services used only by the commands are captured by the command lambdas rather
            // than kept as fields.
            InitializeCommands(audiometryTestFromDeviceService, database?.Database, eventAggregator, presentedTestService, stagingTestBuilder);
        }

        public bool DownloadInProgress {
            get {
                return downloadInProgress;
            }
            set {
                // SetProperty returns true only when the value actually changes. So true to false
                // closes the popup, but assigning false when it is already false does nothing.
                if (SetProperty(ref downloadInProgress, value) && !value) {
                    ClosePopup();
                }
            }
        }

        public ICommand DoWork { get; set; }
        public ICommand MouseDown { get; private set; }

        public override void PopupCloseRequested() {
            ClosePopup();
        }

        private void InitializeCommands(
            IAudiometryTestFromDeviceService audiometryTestFromDeviceService,
            IDatabase database,
            IEventAggregator eventAggregator,
            PresentedTestService presentedTestService,
            StagingTestBuilder stagingTestBuilder
        ) {
            // Fire-and-forget async command. An exception from the device service, the parser or
            // the builder is logged, and the final reset still runs and closes the popup.
            DoWork = new DelegateCommand(async () => {
                // The await resumes on the captured context, so the property changes, toasts and
                // event publishing that follow run on the thread that started the command.
                try {
                // Set DownloadInProgress flag true
                DownloadInProgress = true;

                // Download results from device
                var (result, errorMessage, test) = await audiometryTestFromDeviceService.TryGetDownloadResultsAsAudiometryTest()
                                                                                        .ConfigureAwait(continueOnCapturedContext: true);

                // Handle each ImportResult scenario
                switch (result) {
                    // Device settings are only logged for diagnostics; a missing set is logged as
                    // a warning and does not stop the test from being staged.
                    case ImportResult.Ok:
                    {
                        logger.Log(LogType.Info, "Audiometry test has been downloaded");

                        //Log a warning if no device settings downloaded
                        if (test.DeviceSettings == null) {
                            logger.Log(LogType.Warning, "Device settings are null");
                        }
                        else {
                            logger.Log(LogType.Info, "Device setting -> CalibrationDate = " + test.DeviceSettings.CalibrationDate);
                            logger.Log(LogType.Info, "Device setting -> ProductName = " + test.DeviceSettings.ProductName);
                            logger.Log(LogType.Info, "Device setting -> Phones = " + test.DeviceSettings.PhonesType1 + " | " + test.DeviceSettings.PhonesType2);
                            logger.Log(LogType.Info, "Device setting -> SerialNumber = " + test.DeviceSettings.SerialNumber);
                        }

                        // The test is first serialized by the parser. The staging test then ties
                        // that data to the currently selected patient and examiner and to a newly
                        // created session.
                        var stagingTest = stagingTestBuilder.Build(audiogramParser.Serialize(test), database.SelectedPatient,
                                                                   sessionFactory.CreateNewSession(), database.SelectedExaminer);

                        // Subscribers receive the new staging test before it becomes the main
                        // presented test.
                        eventAggregator.GetEvent<NewDownloadedStagingTestCreated>().Publish(stagingTest);
                        presentedTestService.SelectMain(stagingTest);
                        break;
                    }
                    // The toast expires after 4 (units defined by the toast builder). The log text
                    // adds the device's message only when it is non-empty; for example, "timeout"
                    // gives the suffix Error message is "timeout" in quotes.
                    case ImportResult.IncompatibleDeviceError: {
                        ToastNotification usbCommunicationFailure = ToastNotificationBuilder
                        .Init()
                        .SetTitle(Resources.Warning)
                        .SetMessage(Resources.USB_Incompatible_Device_Error)
                        .SetExpirationTime(4)
                        .SetNotificationType(NotificationType.Warning)
                        .Build();

                        notificationManagerWrapper.Show(usbCommunicationFailure);
                        logger.Log(LogType.Info, "Audiometry test has NOT been downloaded." +
                                                          (!string.IsNullOrEmpty(errorMessage) ? $" Error message is \"{errorMessage}\"" : ""));
                        break;
                    }
                    // Same handling as the incompatible-device case, but with the no-device
                    // message.
                    case ImportResult.NoDeviceError: {
                        ToastNotification usbNoDeviceConnected = ToastNotificationBuilder
                        .Init()
                        .SetTitle(Resources.Warning)
                        .SetMessage(Resources.USB_No_Device_Error)
                        .SetExpirationTime(4)
                        .SetNotificationType(NotificationType.Warning)
                        .Build();
                        notificationManagerWrapper.Show(usbNoDeviceConnected);
                        logger.Log(LogType.Info, "Audiometry test has NOT been downloaded." +
                                                          (!string.IsNullOrEmpty(errorMessage) ? $" Error message is \"{errorMessage}\"" : ""));
                        break;
                    }
                }

                } catch (Exception ex) {
                    // Logged as a warning with the exception's full text. The finally block still
                    // resets the flag, which closes the popup.
                    logger.Log(LogType.Warning, "Audiometry test download failed: " + ex);
                } finally {
                    // Set DownloadInProgress flag false
                    DownloadInProgress = false;
                }
            });

            // Computes the main window's centre in integer screen units, truncating any fraction.
            // For example, Left 100 and Width 801 give 100 + 400.5 = 500.
            MouseDown = new DelegateCommand(() => {
                var mainWindowCenterX = (int)(Application.Current.MainWindow.Left + Application.Current.MainWindow.Width / 2d);
                var mainWindowCenterY = (int)(Application.Current.MainWindow.Top + Application.Current.MainWindow.Height / 2d);
                LoadItInvoker.TryBringLoadItToFront(mainWindowCenterX, mainWindowCenterY);
            });
        }
    }
}
