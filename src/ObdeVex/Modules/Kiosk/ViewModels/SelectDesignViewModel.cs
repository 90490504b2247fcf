/*
 * Backs the design selection settings page. It can load a definition file from disk, or restore
 * the current definition's defaults once a PIN has been checked. Restoring subscribes to the PIN
 * provider's button event and opens a dialog holding a PinExtendedSecureView, whose expected PIN
 * comes from the current definition's file. When the button is pressed, the handler clears local
 * settings if the PIN passed, then closes the dialog and unsubscribes in every case. Loading a
 * definition first publishes a settings save event, then imports the chosen file and makes it
 * current. StartScreenViewModel holds fixed sample texts.
 */
namespace ObdeVex.Modules.Kiosk.ViewModels
{
    using ObdeVex.Modules.Common.Events;
    using ObdeVex.Modules.Kiosk.Services;
    using ObdeVex.Modules.Kiosk.Services.Abstract;
    using ObdeVex.Modules.Kiosk.Views.Settings;
    using Microsoft.Win32;
    using Prism.Commands;
    using Prism.Events;
    using Prism.Mvvm;
    using System;
    using System.Windows;
    using System.Windows.Input;

    public class SelectDesignViewModel : BindableBase
    {
        private readonly IEventAggregator eventAggregator;
        private readonly KioskAppDefinitionsService kioskAppDefinitionsService;

        private readonly PinInSettingProvider pinInSettingProvider;
        private object dialogContent;
        private bool isDialogOpen;
        private bool isLoadingDefinition;
        private StartScreenViewModel startScreenViewModel;
        /// <summary>
        /// Three states: true after an accepted PIN, false after a rejected one, null once the
        /// dialog has been reset.
        /// </summary>
        private bool? succesPinAnimation;

        public SelectDesignViewModel(KioskAppDefinitionsService kioskAppDefinitionsService, IEventAggregator eventAggregator, PinInSettingProvider pinInSettingProvider)
        {
            this.kioskAppDefinitionsService = kioskAppDefinitionsService;
            this.eventAggregator = eventAggregator;
            this.pinInSettingProvider = pinInSettingProvider;
            this.RestoreDefaultDefinitionCommand = new DelegateCommand(() =>
            {
                // The handler is attached each time the dialog opens and detached in
                // ResetPinControl after the first button press.
                this.pinInSettingProvider.PinInSettingButtonPressed += this.PinExtendedSecureService_PinInSettingButtonPressed;
                this.IsDialogOpen = true;
                // The PIN to check comes from the current definition's file name, so
                // CurrentDefinition must be set before this command runs.
                this.DialogContent = new PinExtendedSecureView
                {
                    PinToCheck = kioskAppDefinitionsService.GetDefaultPinFromKad(kioskAppDefinitionsService.CurrentDefinition.FileName)
                };
            });
            this.LoadDefinitionCommand = new DelegateCommand(this.LoadDefinitions);

            if (eventAggregator != null)
            {
                this.eventAggregator = eventAggregator;
                eventAggregator.GetEvent<SettingsClosingEvent>().Subscribe(this.SettingsClosing);
            }
            this.StartScreenViewModel = new StartScreenViewModel()
            {
                ButtonText = "Button",
                HeaderMiddleText = "Header",
                MainText = "Main text"
            };
        }

        public object DialogContent
        {
            get { return this.dialogContent; }
            set { this.SetProperty(ref this.dialogContent, value); }
        }

        public bool IsDialogOpen
        {
            get { return this.isDialogOpen; }
            set { this.SetProperty(ref this.isDialogOpen, value); }
        }

        public bool IsLoadingDefinition
        {
            get { return this.isLoadingDefinition; }
            set { this.SetProperty(ref this.isLoadingDefinition, value); }
        }

        public ICommand LoadDefinitionCommand { get; }

        public ICommand RestoreDefaultDefinitionCommand { get; }

        public StartScreenViewModel StartScreenViewModel
        {
            get { return this.startScreenViewModel; }
            set { this.SetProperty(ref this.startScreenViewModel, value); }
        }

        public bool? SuccesPinAnimation
        {
            get => this.succesPinAnimation;
            set => this.SetProperty(ref this.succesPinAnimation, value);
        }

        /// <summary>
        /// IsLoadingDefinition stays true while the modal dialog is open and the import runs, and
        /// goes back to false whether or not a file was chosen.
        /// </summary>
        private void LoadDefinitions()
        {
            this.IsLoadingDefinition = true;
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "BEEP Definition (*.kad)|*.kad";
            var result = openFileDialog.ShowDialog();

            if (result == true)
            {
                // The save event is published before the import, so other subscribers write their
                // edited values before the new definition replaces the current one.
                this.eventAggregator.GetEvent<SettingsSaveEvent>().Publish();
                var properties = this.kioskAppDefinitionsService.ImportDefinition(openFileDialog.FileName, false);
                this.kioskAppDefinitionsService.CurrentDefinition = properties;
            }
            this.IsLoadingDefinition = false;
        }

        /// <summary>
        /// The outcome is read from the provider's PinExtendedSecure flag, and local settings are
        /// cleared only when that flag is true.
        /// </summary>
        private void PinExtendedSecureService_PinInSettingButtonPressed(bool obj)
        {
            if (this.pinInSettingProvider.PinExtendedSecure)
            {
                this.SuccesPinAnimation = true;
                this.kioskAppDefinitionsService.ClearLocalSettings(this.kioskAppDefinitionsService.CurrentDefinition);
            }
            else
            {
                this.SuccesPinAnimation = false;
            }

            // The reset runs straight after the result is set and sets SuccesPinAnimation back to
            // null, so bindings see true or false followed at once by null.
            this.ResetPinControl();
        }

        private void ResetPinControl()
        {
            this.DialogContent = null;
            this.IsDialogOpen = false;
            this.SuccesPinAnimation = null;
            this.pinInSettingProvider.PinInSettingButtonPressed -= this.PinExtendedSecureService_PinInSettingButtonPressed;
        }

        /// <summary>
        /// This is the only aggregator subscription this class makes, so removing it detaches the
        /// page from the aggregator completely.
        /// </summary>
        private void SettingsClosing()
        {
            this.eventAggregator.GetEvent<SettingsClosingEvent>().Unsubscribe(this.SettingsClosing);
        }
    }
}
