/*
 * Shows and answers an exit-confirmation dialog. ShowExitDialogCommand raises the open flag and
 * supplies a new ExitDialogView as content. Closing goes through ExitSoftwareCancelledEvent:
 * CancelExitCommand publishes it, and the subscribed handler clears both the flag and the content.
 * Without an event aggregator, cancelling therefore leaves the dialog open.
 */
using System.Windows.Input;
using ObdeVex.Modules.Common.Events;
using ObdeVex.Modules.Common.Views.Dialog;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

namespace ObdeVex.Modules.Common.ViewModels
{
    public class ExitButtonDialogHostViewModel : BindableBase
    {
        private bool isExitDialogOpen;
        private object exitDialog;
        private ICommand showExitDialogCommand;

        public ExitButtonDialogHostViewModel(IEventAggregator eventAggregator)
        {
            this.ShowExitDialogCommand = new DelegateCommand(
                () =>
                {
                    this.IsExitDialogOpen = true;
                    // A fresh view is built on every show, because cancelling drops the previous
                    // one.
                    this.ExitDialogContent = new ExitDialogView();
                }
            );

            if (eventAggregator != null)
            {
                // Any publisher of this event closes this dialog, not just this instance's cancel
                // command.
                eventAggregator.GetEvent<ExitSoftwareCancelledEvent>().Subscribe(this.ExitSoftwareCancelled);
            }

            // The dialog's answers: No tells everyone that the exit was cancelled, which also
            // closes the dialog; Yes closes the program.
            this.CancelExitCommand = new DelegateCommand(() => eventAggregator?.GetEvent<ExitSoftwareCancelledEvent>().Publish());
            this.ExitCommand = new DelegateCommand(() => System.Windows.Application.Current?.Shutdown());
        }

        public ICommand CancelExitCommand { get; }

        public ICommand ExitCommand { get; }

        private void ExitSoftwareCancelled()
        {
            this.IsExitDialogOpen = false;
            // Clearing the content lets the dismissed view be released instead of being kept by
            // the binding.
            this.ExitDialogContent = null;
        }

        public bool IsExitDialogOpen
        {
            get => this.isExitDialogOpen;
            set => this.SetProperty(ref this.isExitDialogOpen, value);
        }

        public object ExitDialogContent
        {
            get => this.exitDialog;
            set => this.SetProperty(ref this.exitDialog, value);
        }

        public ICommand ShowExitDialogCommand
        {
            get => this.showExitDialogCommand;
            set => this.SetProperty(ref this.showExitDialogCommand, value);
        }
    }
}
