/*
 * A confirmation popup asks for a password before an examiner choice is accepted. OK checks the
 * typed text against the user's stored password and salt through PasswordEncoder. On a match it
 * pops the source popup and then hands the user to the selectUser callback. A blank or wrong entry
 * raises IsPasswordIncorrect, and any later edit of Password clears that flag again. Cancel only
 * pops the source popup.
 */
using Obdevex.Common.Popup;
using Bralera.DataProvider.Cryptography;
using Bralera.DataProvider.DataTransferObjects.Users;
using ObdeVex.Modules.Common.Popup.Abstract;
using Prism.Commands;
using System;
using System.Windows.Input;

namespace ObdeVex.Modules.Common.ViewModels.Popups
{
    internal class ConfirmExaminerPasswordPopupViewModel : PopupBindableBase
    {
        private readonly IPopupController popupController;
        private readonly Action<SelectingUserDTO> selectUser;
        private readonly PopupBindableBase sourcePopupBindableBase;
        private readonly SelectingUserDTO userSelectingDTO;
        /// <summary>
        /// Compares the typed password with the stored one, using the user's Salt.
        /// </summary>
        private readonly PasswordEncoder passwordEncoder;

        public ConfirmExaminerPasswordPopupViewModel(PopupBindableBase sourcePopupBindableBase,
            IPopupController popupController, SelectingUserDTO userSelectingDTO, Action<SelectingUserDTO> selectUser, PasswordEncoder passwordEncoder)
        {
            this.sourcePopupBindableBase = sourcePopupBindableBase ?? throw new ArgumentNullException(nameof(sourcePopupBindableBase));
            this.popupController = popupController ?? throw new ArgumentNullException(nameof(popupController));
            this.userSelectingDTO = userSelectingDTO ?? throw new ArgumentNullException(nameof(userSelectingDTO));
            this.selectUser = selectUser ?? throw new ArgumentNullException(nameof(selectUser));
            this.passwordEncoder = passwordEncoder ?? throw new ArgumentNullException(nameof(passwordEncoder));
            OkCommand = new DelegateCommand(ValidatePassword);
            CancelCommand = new DelegateCommand(Cancel);
        }

        public ICommand CancelCommand { get; }

        public ICommand OkCommand { get; }

        private bool isPasswordIncorrect;
        public bool IsPasswordIncorrect
        {
            get => isPasswordIncorrect;
            set => SetProperty(ref isPasswordIncorrect, value);
        }

        private string password;
        [System.ComponentModel.PasswordPropertyText]
        public string Password
        {
            get => password;
            set
            {
                // SetProperty returns true only when the text really changed, so any edit hides
                // the error state, while re-assigning the same text leaves it shown.
                if (SetProperty(ref password, value))
                    IsPasswordIncorrect = false;
            }
        }

        public void ValidatePassword()
        {
            // Null, empty or whitespace-only input counts as wrong without calling the encoder.
            if (string.IsNullOrWhiteSpace(Password))
            {
                IsPasswordIncorrect = true;
            }
            else if(passwordEncoder.ArePasswordsEqual(Password, userSelectingDTO.Password, userSelectingDTO.Salt))
            {
                // The popup given at construction is popped, not this instance, and it is popped
                // before selectUser runs, so the callback runs with the popup already gone.
                popupController.Pop(sourcePopupBindableBase);
                selectUser(userSelectingDTO);
            }
            else
            {
                // A mismatch keeps the popup open with the error flag set, so the user can try
                // again.
                IsPasswordIncorrect = true;
            }
        }

        private void Cancel()
        {
            // Cancel pops the same source popup and never calls selectUser.
            popupController.Pop(sourcePopupBindableBase);
        }
    }
}
