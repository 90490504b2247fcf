/*
 * Manages the users of the current database for the examiner popup. The Users list is rebuilt from
 * the user reader after every change, mapped to SelectingUserDTO and marked IsSelected where its
 * Id matches the database's selected user. Choosing a user does not select it directly: it opens a
 * password confirmation popup that gets SelectUser as its callback. Adding checks the name and the
 * password pair, then stores a salted hash from the PasswordEncoder.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using AutoMapper;
using Bralera.DataProvider;
using Bralera.DataProvider.Abstract;
using Bralera.DataProvider.Cryptography;
using Bralera.DataProvider.DataTransferObjects.Users;
using Bralera.DataProvider.TaldeTec.Model;
using Bralera.DataProvider.Validators;
using Obdevex.Common.Popup;
using ObdeVex.Common.DatabaseProviders;
using ObdeVex.Modules.Common.Popup.Abstract;
using ObdeVex.Modules.Common.ViewModels.Popups;
using Prism.Commands;

namespace ObdeVex.Modules.Common.ViewModels
{
    /// <summary>
    /// The examiners (users) of the program's own database: choosing one asks for its password
    /// and makes it the selected user; users can be added and removed.
    /// </summary>
    public class ExaminerDetailsViewModel : PopupBindableBase
    {
        private readonly IDatabase database;
        private readonly IMapper mapper;
        private readonly PasswordEncoder passwordEncoder;
        private readonly IPopupController popupController;
        private readonly IUserCreator userCreator;
        private readonly IUserDeleter userDeleter;
        private readonly IUserPasswordValidator userPasswordValidator;
        private readonly IUserReader userReader;
        private string newPassword;
        private string newPasswordConfirmation;
        private string newUserName;
        private string validationErrors;

        public ExaminerDetailsViewModel(
            IDatabaseProvider databaseProvider,
            IUserReader userReader,
            IUserDeleter userDeleter,
            IUserCreator userCreator,
            IMapper mapper,
            IPopupController popupController,
            PasswordEncoder passwordEncoder,
            IUserPasswordValidator userPasswordValidator)
        {
            // The database is taken from the provider once, so later selections write to that
            // instance. The reader and the mapper are needed at once by the refresh at the end of
            // the constructor.
            database = databaseProvider?.Database ?? throw new ArgumentNullException(nameof(databaseProvider));
            this.userReader = userReader ?? throw new ArgumentNullException(nameof(userReader));
            this.userDeleter = userDeleter;
            this.userCreator = userCreator;
            this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
            this.popupController = popupController ?? throw new ArgumentNullException(nameof(popupController));
            this.passwordEncoder = passwordEncoder;
            this.userPasswordValidator = userPasswordValidator;

            SelectUserCommand = new DelegateCommand<SelectingUserDTO>(AskForPassword);
            RemoveUserCommand = new DelegateCommand<SelectingUserDTO>(RemoveUser);
            AddUserCommand = new DelegateCommand(AddUser);
            CloseCommand = new DelegateCommand(ClosePopup);
            RefreshUsers();
        }

        public ICommand AddUserCommand { get; }

        public ICommand CloseCommand { get; }

        public string NewPassword
        {
            get => newPassword;
            set => SetProperty(ref newPassword, value);
        }

        public string NewPasswordConfirmation
        {
            get => newPasswordConfirmation;
            set => SetProperty(ref newPasswordConfirmation, value);
        }

        public string NewUserName
        {
            get => newUserName;
            set => SetProperty(ref newUserName, value);
        }

        public ICommand RemoveUserCommand { get; }

        public ICommand SelectUserCommand { get; }

        public ObservableCollection<SelectingUserDTO> Users { get; } = new ObservableCollection<SelectingUserDTO>();

        /// <summary>
        /// Why the new user was not added (empty name, passwords the validator refuses).
        /// </summary>
        public string ValidationErrors
        {
            get => validationErrors;
            private set => SetProperty(ref validationErrors, value);
        }

        private void AddUser()
        {
            // The checks stop at the first failure: an empty or whitespace-only name reports the
            // localized no-name message before the passwords are looked at.
            if (string.IsNullOrWhiteSpace(NewUserName))
            {
                ValidationErrors = ObdeVex.I18nResources.Properties.Resources.No_name;
                return;
            }

            // The validator gets both the password and its confirmation. If it refuses them, its
            // Errors text is shown as is and nothing is stored.
            ValidationResult validation = userPasswordValidator.ValidatePassword(NewPassword, NewPasswordConfirmation);
            if (!validation.IsValid)
            {
                ValidationErrors = validation.Errors;
                return;
            }

            // The user record receives the hash and salt from the encoder rather than the typed
            // password. A fresh Guid gives each user its own UniqueId, and Name and UserName both
            // take the typed name.
            PasswordHashWithSalt hash = passwordEncoder.EncodePassword(NewPassword);
            userCreator.Insert(new TaldeTecUser
            {
                Name = NewUserName,
                UserName = NewUserName,
                PasswordHash = hash.HashedPassword,
                Salt = hash.Salt,
                IsEnabled = true,
                UniqueId = Guid.NewGuid()
            });

            // After a successful add, the error text and the name input are cleared, while the two
            // password fields keep their contents.
            ValidationErrors = string.Empty;
            NewUserName = string.Empty;
            RefreshUsers();
        }

        private void AskForPassword(SelectingUserDTO user)
        {
            if (user != null)
            {
                // The confirmation popup receives this view model to return to and SelectUser as
                // the action to run once the password is confirmed. A null argument from the
                // command does nothing.
                popupController.Pop(new ConfirmExaminerPasswordPopupViewModel(this, popupController, user, SelectUser, passwordEncoder));
            }
        }

        private IUser FindStoredUser(SelectingUserDTO user)
        {
            // The predicate captures the copied id and compares the stored users' ids with it. The
            // first match, or null, is returned.
            int id = user.Id;
            return userReader.Get(u => u.Id == id).FirstOrDefault();
        }

        private void RefreshUsers()
        {
            Users.Clear();
            foreach (SelectingUserDTO user in mapper.Map<IEnumerable<SelectingUserDTO>>(userReader.Get()))
            {
                // Only users whose Id equals the selected user's Id are marked, and with no
                // selected user none is marked.
                user.IsSelected = database.SelectedUser != null && database.SelectedUser.Id == user.Id;
                Users.Add(user);
            }
        }

        private void RemoveUser(SelectingUserDTO user)
        {
            IUser stored = user == null ? null : FindStoredUser(user);
            if (stored != null)
            {
                userDeleter.Delete(stored);
                RefreshUsers();
            }
        }

        /// <summary>
        /// Called once the password was confirmed.
        /// </summary>
        private void SelectUser(SelectingUserDTO user)
        {
            IUser stored = FindStoredUser(user);
            if (stored != null)
            {
                // If the user is no longer in the store, the selection stays as it was. The list
                // is refreshed in either case so that it reflects the store.
                database.SelectedUser = stored;
            }
            RefreshUsers();
        }
    }
}
