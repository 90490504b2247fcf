/*
 * Represents one text field of the patient form: its label, the entered text, and the InputGuid
 * and InputName that identify it to the patient information service. SetupHelpText, available to
 * derived classes, enables a help command only when both the message and the confirm text are
 * non-empty. Running that command stops and restarts the inactivity watcher, then pops an
 * InformationPopupViewModel subscribed to the watcher's UserInactive event.
 */
namespace ObdeVex.Modules.Kiosk.ViewModels
{
    using Bralera.Common.Services;
    using ObdeVex.Modules.Common.Popup.Abstract;
    using ObdeVex.Modules.Kiosk.Tools;
    using ObdeVex.Modules.Kiosk.ViewModels.PatientForm;
    using Prism.Commands;
    using Prism.Mvvm;
    using System;
    using System.Windows.Input;

    public class TextInputViewModel : BindableBase
    {
        #region Private Fields

        private bool helpAvailable;

        private ICommand helpCommand;

        private IInactiveUserWatcher inactiveUserWatcher;

        private string label;

        private IPopupController popupController;

        private string textInput;

        #endregion Private Fields

        #region Public Constructors

        public TextInputViewModel(IPopupController popupController, IInactiveUserWatcher inactiveUserWatcher)
        {
            this.popupController = popupController;
            this.inactiveUserWatcher = inactiveUserWatcher;
        }

        #endregion Public Constructors

        #region Public Properties

        public bool HelpAvailable
        {
            get
            {
                return this.helpAvailable;
            }
            private set
            {
                this.SetProperty(ref this.helpAvailable, value);
            }
        }

        public ICommand HelpCommand
        {
            get
            {
                return this.helpCommand;
            }
            private set
            {
                this.SetProperty(ref this.helpCommand, value);
            }
        }

        /// <summary>
        /// The form matches stored patient data to this input by this Guid, so it should be unique
        /// among the form's inputs.
        /// </summary>
        public Guid InputGuid { get; internal set; }

        public string InputName { get; internal set; }

        public string Label
        {
            get { return this.label; }
            set { this.SetProperty(ref this.label, value); }
        }

        public string TextInput
        {
            get { return this.textInput; }
            set { this.SetProperty(ref this.textInput, value); }
        }

        #endregion Public Properties

        #region Protected Methods

        /// <summary>
        /// Help is enabled only when both strings are non-empty. For example, message "x" with
        /// confirmText "" leaves HelpCommand null and HelpAvailable false.
        /// </summary>
        protected void SetupHelpText(string message, string confirmText)
        {
            if (string.IsNullOrEmpty(message) || string.IsNullOrEmpty(confirmText))
            {
                this.HelpCommand = null;
                this.HelpAvailable = false;
            }
            else
            {
                this.HelpCommand = new DelegateCommand(() =>
                {
                    // The watcher is stopped and then restarted, so it is running again when the
                    // popup opens.
                    this.inactiveUserWatcher.StopWatcher();
                    this.inactiveUserWatcher.RestartWatcher();

                    var popupVm = new InformationPopupViewModel
                    {
                        Text = message,
                        ConfirmText = confirmText
                    };
                    // The popup subscribes before it is shown, so it can close on inactivity; each
                    // press creates a new popup and adds a new subscription for it.
                    this.inactiveUserWatcher.UserInactive += popupVm.ClosePopupOnEvent;
                    this.popupController.Pop(popupVm);
                });
                this.HelpAvailable = true;
            }
        }

        #endregion Protected Methods
    }
}
