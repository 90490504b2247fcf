/*
 * Backs the PIN page of the settings. Its command opens the change-PIN dialog by setting
 * DialogContent and IsDialogOpen for the view, and it subscribes to the dialog close event.
 * OnClosePinDialog resets both properties and removes that subscription, so a new subscription is
 * made each time the dialog opens.
 */
namespace ObdeVex.Modules.Kiosk.ViewModels.Settings
{
    using System.Windows.Input;
    using Prism.Commands;
    using Prism.Events;
    using Prism.Mvvm;
    using ObdeVex.Modules.Common.Events;
    using ObdeVex.Modules.Kiosk.Views.Dialog;

    public class PinSettingsViewModel : BindableBase
    {
        private object dialogContent;
        private IEventAggregator eventAggregator;
        private bool isDialogOpen;
        private ICommand runChangePinDialog;
        private string title;

        public PinSettingsViewModel(IEventAggregator eventAggregator)
        {
            this.Title = I18nResources.Properties.Resources.BEEP_PIN;
            this.eventAggregator = eventAggregator;
            this.RunChangePinDialog = new DelegateCommand(() =>
            {
                this.IsDialogOpen = true;
                this.DialogContent = new ChangeSettingsPinDialogView();
                // eventAggregator is used without a null check, so the command needs an aggregator
                // to have been passed to the constructor.
                this.eventAggregator.GetEvent<CloseMaterialDesignDialog>().Subscribe(this.OnClosePinDialog);
            });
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

        public ICommand RunChangePinDialog
        {
            get { return this.runChangePinDialog; }
            set { this.SetProperty(ref this.runChangePinDialog, value); }
        }

        public string Title
        {
            get { return this.title; }
            set { this.SetProperty(ref this.title, value); }
        }

        private void OnClosePinDialog()
        {
            this.IsDialogOpen = false;
            // Clearing the content drops the dialog view, so the next open creates a fresh
            // ChangeSettingsPinDialogView.
            this.DialogContent = null;
            this.eventAggregator.GetEvent<CloseMaterialDesignDialog>().Unsubscribe(this.OnClosePinDialog);
        }
    }
}
