/*
 * Backs the kiosk start screen: texts, a logo with a default size of 300 by 300, a Forward command
 * that requests a change to the ForwardId view, and a settings command. While the screen is
 * active, it queues a message with the patient information service and stops the inactivity
 * watcher. When the screen is left, the watcher is restarted, so inactivity is only watched away
 * from the start screen. The settings command opens either a PIN-protected settings popup or the
 * settings dialog directly, depending on the app settings' PinInSettings flag. The parameterless
 * constructor leaves every service and command unset.
 */
namespace ObdeVex.Modules.Kiosk.ViewModels
{
    using ObdeVex.Modules.Common.Popup.Abstract;
    using ObdeVex.Modules.Common.ViewModels;
    using ObdeVex.Modules.Kiosk.Model;
    using ObdeVex.Modules.Kiosk.Services;
    using ObdeVex.Modules.Kiosk.Services.Abstract;
    using ObdeVex.Modules.Kiosk.Tools;
    using ObdeVex.Modules.Kiosk.ViewModels.Dialog;
    using ObdeVex.Modules.KioskEditor.Services;
    using Prism.Commands;
    using Prism.Mvvm;
    using System.Windows.Input;
    using System.Windows.Media;

    public class StartScreenViewModel : BaseViewModel
    {
        private readonly DynamicThemeColorsService dynamicThemeColorsService;
        private readonly IAppSettingsService settingsService;
        private string buttonText;
        private ICommand forward;
        private int forwardId;
        /// <summary>
        /// Width and height both start at 300 until a binding or caller sets them.
        /// </summary>
        private double mainLogoHeight = 300;
        private ImageSource mainLogo;
        private double mainLogoWidth = 300;
        private string mainText;
        private IPatientInformationService patientInformationService;
        private IPopupController popupController;
        private IInactiveUserWatcher unactiveUserWatcher;

        public StartScreenViewModel(IPopupController popupController, IInactiveUserWatcher unactiveUserWatcher, IPatientInformationService patientInformationService, DynamicThemeColorsService dynamicThemeColorsService, IAppSettingsService settingsService)
        {
            this.settingsService = settingsService;
            this.unactiveUserWatcher = unactiveUserWatcher;
            this.popupController = popupController;
            this.patientInformationService = patientInformationService;
            this.dynamicThemeColorsService = dynamicThemeColorsService;
            this.FooterVisible = true;

            this.Forward = new DelegateCommand(() =>
            {
                // ForwardId is read when the command runs rather than when it is built, so later
                // changes to ForwardId are honoured.
                this.OnChangeViewRequest(new ChangeViewRequestEventsArgs(this.ForwardId));
            });
            this.SettingsCommand = new DelegateCommand(PopSettings);
        }

        /// <summary>
        /// Nothing is assigned here, so the commands and services are null and IsActiveChanged or
        /// PopSettings would fail if they ran on an instance built this way.
        /// </summary>
        public StartScreenViewModel()
        {
        }

        public string ButtonText
        {
            get
            {
                return this.buttonText;
            }
            set
            {
                this.SetProperty(ref this.buttonText, value);
            }
        }

        public ICommand Forward
        {
            get
            {
                return this.forward;
            }
            set
            {
                this.SetProperty(ref this.forward, value);
            }
        }

        public int ForwardId
        {
            get
            {
                return this.forwardId;
            }
            set
            {
                this.SetProperty(ref this.forwardId, value);
            }
        }

        public ImageSource MainLogo
        {
            get
            {
                return this.mainLogo;
            }
            set
            {
                this.SetProperty(ref this.mainLogo, value);
            }
        }

        public double MainLogoHeight
        {
            get
            {
                return mainLogoHeight;
            }
            set
            {
                this.SetProperty(ref this.mainLogoHeight, value);
            }
        }

        public double MainLogoWidth
        {
            get
            {
                return mainLogoWidth;
            }
            set
            {
                this.SetProperty(ref this.mainLogoWidth, value);
            }
        }

        public string MainText
        {
            get
            {
                return this.mainText;
            }
            set
            {
                this.SetProperty(ref this.mainText, value);
            }
        }

        public ICommand SettingsCommand { get; }

        protected override void IsActiveChanged()
        {
            // The base handler runs first, before the start screen's own work for activation and
            // deactivation.
            base.IsActiveChanged();

            // The watcher is stopped while this screen is active and restarted when it is left.
            if (this.IsActive)
            {
                this.patientInformationService.QueueMessage();

                this.unactiveUserWatcher.StopWatcher();
            }
            else
            {
                this.unactiveUserWatcher.RestartWatcher();
            }
        }

        /// <summary>
        /// Only forwards to the base, so navigation requests behave exactly as in BaseViewModel.
        /// </summary>
        protected override void OnChangeViewRequest(ChangeViewRequestEventsArgs e)
        {
            base.OnChangeViewRequest(e);
        }

        /// <summary>
        /// The flag is read each time settings are opened, so a change to PinInSettings takes
        /// effect the next time the command runs.
        /// </summary>
        private void PopSettings()
        {
            if (this.settingsService.PinInSettings)
            {
                this.popupController.Pop<SettingsPinSecureViewModel>();
            }
            else
            {
                this.popupController.Pop<SettingsDialogViewModel>();
            }
        }
    }
}
