/*
 * Backs a two-choice popup. The caller passes one action for each answer. The Yes and No commands
 * run that action and then close the popup through PopupCloseRequested, which hands off to the
 * base ClosePopup.
 */
namespace ObdeVex.Modules.Kiosk.ViewModels.PatientForm
{
    using Obdevex.Common.Popup;
    using Prism.Commands;
    using System;
    using System.Windows.Input;

    public class DecisionPopupViewModel : PopupBindableBase
    {
        private ICommand yesCommand;
        private string text;
        private ICommand noCommand;
        private string yesText;
        private string noText;

        /// <summary>
        /// Either action may be null. The null-conditional call then skips it, and the popup still
        /// closes.
        /// </summary>
        public DecisionPopupViewModel(Action yesAction, Action noAction)
        {
            this.YesCommand = new DelegateCommand(() =>
            {
                yesAction?.Invoke();
                // Closing comes after the action, so if the action throws, this line is not
                // reached and the popup stays open.
                this.PopupCloseRequested();
            });

            this.NoCommand = new DelegateCommand(() =>
            {
                noAction?.Invoke();
                this.PopupCloseRequested();
            });
        }

        public ICommand YesCommand
        {
            get { return this.yesCommand; }
            set { this.SetProperty(ref this.yesCommand, value); }
        }

        public ICommand NoCommand
        {
            get { return this.noCommand; }
            set { this.SetProperty(ref this.noCommand, value); }
        }
        public string Text
        {
            get { return this.text; }
            set { this.SetProperty(ref this.text, value); }
        }
        public string YesText
        {
            get { return this.yesText; }
            set { this.SetProperty(ref this.yesText, value); }
        }

        public string NoText
        {
            get { return this.noText; }
            set { this.SetProperty(ref this.noText, value); }
        }

        public override void PopupCloseRequested()
        {
            base.ClosePopup();
        }
    }
}
