/*
 * A confirmation popup guards deleting one patient. At construction it builds its message by
 * putting the patient's full name into a localized template. OK deletes the patient through
 * IPatientDeleter, then pops the source popup and runs the removePatientAction callback. Cancel
 * only pops the source popup.
 */
using Obdevex.Common.Popup;
using Bralera.DataProvider;
using Bralera.DataProvider.Abstract;
using ObdeVex.Modules.Common.Popup.Abstract;
using Prism.Commands;
using System;
using System.Windows.Input;

namespace ObdeVex.Modules.Common.ViewModels.Popups
{
    /// <summary>
    /// Provides a removing patient confirmation with Ok/Cancel button
    /// </summary>
    internal class ConfirmRemovingPatientPopupViewModel : PopupBindableBase
    {
        /// <summary>
        /// Placeholder in the localized confirmation text that is replaced by the patient's name.
        /// </summary>
        private const string RemovePatientTextPattern = "**";

        private string removePatientText;

        private readonly IPatient patient;
        private readonly IPatientDeleter patientDeleter;
        private readonly IPopupController popupController;
        private readonly Action removePatientAction;
        /// <summary>
        /// Popped on both OK and Cancel, in place of this instance.
        /// </summary>
        private readonly PopupBindableBase sourcePopupBindableBase; //source popup, that triggered confirmation popup

        public ConfirmRemovingPatientPopupViewModel(PopupBindableBase sourcePopupBindableBase,
            IPopupController popupController, IPatientDeleter patientDeleter, Action removePatientAction, IPatient patient)
        {
            this.sourcePopupBindableBase = sourcePopupBindableBase ?? throw new ArgumentNullException(nameof(sourcePopupBindableBase));
            this.popupController = popupController ?? throw new ArgumentNullException(nameof(popupController));
            this.removePatientAction = removePatientAction ?? throw new ArgumentNullException(nameof(removePatientAction));
            this.patientDeleter = patientDeleter ?? throw new ArgumentNullException(nameof(patientDeleter));
            this.patient = patient ?? throw new ArgumentNullException(nameof(patient));

            OkCommand = new DelegateCommand(RemovePatientAsync);
            CancelCommand = new DelegateCommand(Cancel);

            // Replace swaps every occurrence of the pattern. For example, with FirstName "A" and
            // LastName "B", "Remove **?" becomes "Remove A B?".
            removePatientText = ObdeVex.I18nResources.Properties.Resources.Remove_Patient_Confirmation.Replace(RemovePatientTextPattern,
                patient.FirstName + " " + patient.LastName);
        }

        public ICommand CancelCommand { get; }

        public ICommand OkCommand { get; }

        /// <summary>
        /// Represents removing patient confirmation popup text message.
        /// </summary>
        public string RemovePatientText
        {
            get => removePatientText;
            set => SetProperty(ref removePatientText, value);
        }


        private void Cancel()
        {
            popupController.Pop(sourcePopupBindableBase);
        }

        /// <summary>
        /// async void so it can serve as the command body. An exception from DeleteAsync is
        /// caught here and leaves the popup open.
        /// </summary>
        private async void RemovePatientAsync()
        {
            if (patient == null)
                return;

            try
            {
                // The deleter receives a one-element array holding this patient.
                await patientDeleter.DeleteAsync(new[] { patient });
            }
            catch (Exception)
            {
                return;
            }
            // The popup closes only after the delete has finished, and the callback runs only
            // after it closes.
            popupController.Pop(sourcePopupBindableBase);
            removePatientAction();
        }
    }
}
