/*
 * Edits the mailbox settings as local copies of the service's values: the mode, the owner's
 * account (address, password, SMTP host, port, SSL) and the list of additional receivers.
 * LoadSettings copies everything in and resets both status values. SaveSettings writes everything
 * back and persists it, either on the save event or after a successful verification. The status
 * properties report the outcome of the last action for the page to show. Closing drops the three
 * event subscriptions so a closed page no longer reacts to save or reload.
 */
namespace ObdeVex.Modules.Kiosk.ViewModels.Settings
{
    using ObdeVex.Common.Tools;
    using ObdeVex.Mailbox.Common;
    using ObdeVex.Mailbox.Interfaces;
    using ObdeVex.Mailbox.Mime;
    using ObdeVex.Modules.Common.Events;
    using ObdeVex.Modules.Kiosk.Enums;
    using ObdeVex.Modules.Kiosk.Services;
    using Prism.Commands;
    using Prism.Events;
    using Prism.Mvvm;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;

    /// <summary>
    /// The mailbox settings page: the mode (the BEEP mail relay, or the owner's own SMTP server),
    /// the owner's account and server, and the additional receivers of the owner's mails. The
    /// fields are loaded from the mailbox settings at construction and on reload and written back on
    /// the settings save event; a verified SMTP account is saved at once.
    /// </summary>
    public class MailboxSettingsViewModel : BindableBase
    {
        private readonly BeepMailClientService beepMailClientService;
        private readonly IEventAggregator eventAggregator;
        private readonly IMailboxSettingsService mailboxSettingsService;
        private readonly IMailboxVerifier mailboxVerifier;
        private MailboxAdditionalReceiversStatus additionalReceiversStatus;
        private string emailAddress;
        private MailboxMode mailboxMode;
        private string newReceiver;
        private MailboxOwnerSettingsStatus ownerSettingsStatus;
        private string password;
        private string smtpAddress;
        private int smtpPort;
        private bool useSsl;

        public MailboxSettingsViewModel(IMailboxSettingsService mailboxSettingsService, IMailboxVerifier mailboxVerifier, BeepMailClientService beepMailClientService, IEventAggregator eventAggregator)
        {
            this.mailboxSettingsService = mailboxSettingsService;
            this.mailboxVerifier = mailboxVerifier;
            this.beepMailClientService = beepMailClientService;
            this.eventAggregator = eventAggregator;

            this.AddReceiverCommand = new DelegateCommand(this.AddReceiver);
            this.RemoveReceiverCommand = new DelegateCommand<string>(this.RemoveReceiver);
            this.DeleteOwnerDataCommand = new DelegateCommand(this.DeleteOwnerData);
            // Execute starts the verification and returns at its first await, and
            // OwnerSettingsStatus is set later when the result arrives.
            this.VerifyCommand = new DelegateCommand(async () => await this.VerifyAsync());

            // Without an aggregator nothing is subscribed, so only a successful verification
            // writes the settings.
            if (eventAggregator != null)
            {
                eventAggregator.GetEvent<SettingsSaveEvent>().Subscribe(this.SaveSettings);
                eventAggregator.GetEvent<ReloadSettingsRequired>().Subscribe(this.LoadSettings);
                eventAggregator.GetEvent<SettingsClosingEvent>().Subscribe(this.Closing);
            }

            // Without a service, the fields keep their defaults: null strings, port 0 and the
            // enum's default mode.
            if (mailboxSettingsService != null)
            {
                this.LoadSettings();
            }
        }

        public ICommand AddReceiverCommand { get; }

        public ObservableCollection<string> AdditionalReceivers { get; } = new ObservableCollection<string>();

        public MailboxAdditionalReceiversStatus AdditionalReceiversStatus
        {
            get => this.additionalReceiversStatus;
            set => this.SetProperty(ref this.additionalReceiversStatus, value);
        }

        public ICommand DeleteOwnerDataCommand { get; }

        public string EmailAddress
        {
            get => this.emailAddress;
            set => this.SetProperty(ref this.emailAddress, value);
        }

        public MailboxMode MailboxMode
        {
            get => this.mailboxMode;
            set => this.SetProperty(ref this.mailboxMode, value);
        }

        public string NewReceiver
        {
            get => this.newReceiver;
            set => this.SetProperty(ref this.newReceiver, value);
        }

        public MailboxOwnerSettingsStatus OwnerSettingsStatus
        {
            get => this.ownerSettingsStatus;
            set => this.SetProperty(ref this.ownerSettingsStatus, value);
        }

        public string Password
        {
            get => this.password;
            set => this.SetProperty(ref this.password, value);
        }

        public ICommand RemoveReceiverCommand { get; }

        public string SmtpAddress
        {
            get => this.smtpAddress;
            set => this.SetProperty(ref this.smtpAddress, value);
        }

        public int SmtpPort
        {
            get => this.smtpPort;
            set => this.SetProperty(ref this.smtpPort, value);
        }

        public bool UseSSL
        {
            get => this.useSsl;
            set => this.SetProperty(ref this.useSsl, value);
        }

        public ICommand VerifyCommand { get; }

        /// <summary>
        /// Adds a valid address that is not in the list yet; an invalid one is ignored.
        /// </summary>
        private void AddReceiver()
        {
            // A null input is treated as empty, and the cleaned text, not the raw input, is what
            // gets validated, compared and stored.
            var address = TextTools.RemoveWhitespaces(this.NewReceiver ?? string.Empty);
            if (!TextTools.IsValidEmail(address))
            {
                // An invalid address only resets the status to None, so no message is shown and
                // the typed text stays for correction.
                this.AdditionalReceiversStatus = MailboxAdditionalReceiversStatus.None;
                return;
            }

            // Contains compares strings exactly, so the same address in different letter case
            // counts as new.
            if (this.AdditionalReceivers.Contains(address))
            {
                this.AdditionalReceiversStatus = MailboxAdditionalReceiversStatus.EmailAlreadyExists;
                return;
            }

            // Only a successful add clears the input and reports EmailAdded, and the list keeps
            // insertion order.
            this.AdditionalReceivers.Add(address);
            this.NewReceiver = string.Empty;
            this.AdditionalReceiversStatus = MailboxAdditionalReceiversStatus.EmailAdded;
        }

        private void Closing()
        {
            // After this, none of the three handlers is called again, including Closing itself, so
            // a second closing event no longer reaches this view model.
            this.eventAggregator.GetEvent<ReloadSettingsRequired>().Unsubscribe(this.LoadSettings);
            this.eventAggregator.GetEvent<SettingsSaveEvent>().Unsubscribe(this.SaveSettings);
            this.eventAggregator.GetEvent<SettingsClosingEvent>().Unsubscribe(this.Closing);
        }

        private void DeleteOwnerData()
        {
            // Clears the owner's account fields in memory only. The mode, the SSL flag and the
            // receivers stay, and the stored settings change only when a save follows.
            this.EmailAddress = string.Empty;
            this.Password = string.Empty;
            this.SmtpAddress = string.Empty;
            this.SmtpPort = 0;
            this.OwnerSettingsStatus = MailboxOwnerSettingsStatus.DataDeleted;
        }

        private void LoadSettings()
        {
            this.MailboxMode = this.mailboxSettingsService.MailboxMode;
            this.EmailAddress = this.mailboxSettingsService.EmailAddress;
            this.Password = this.mailboxSettingsService.Password;
            this.SmtpAddress = this.mailboxSettingsService.SmtpAddress;
            this.SmtpPort = this.mailboxSettingsService.SmtpPort;
            this.UseSSL = this.mailboxSettingsService.UseSSL;
            // The receivers are cleared and refilled from the service, with a null list treated as
            // empty. Both status values go back to None so no earlier message remains.
            this.AdditionalReceivers.Clear();
            this.AdditionalReceivers.AddRange(this.mailboxSettingsService.AdditionalReceivers ?? new string[0]);
            this.AdditionalReceiversStatus = MailboxAdditionalReceiversStatus.None;
            this.OwnerSettingsStatus = MailboxOwnerSettingsStatus.None;
        }

        private void RemoveReceiver(string address)
        {
            // Remove returns false for an address that is not in the list, and the status then
            // stays as it was.
            if (this.AdditionalReceivers.Remove(address))
            {
                this.AdditionalReceiversStatus = MailboxAdditionalReceiversStatus.EmailDeleted;
            }
        }

        private void SaveSettings()
        {
            this.mailboxSettingsService.MailboxMode = this.MailboxMode;
            this.mailboxSettingsService.EmailAddress = this.EmailAddress;
            this.mailboxSettingsService.Password = this.Password;
            this.mailboxSettingsService.SmtpAddress = this.SmtpAddress;
            this.mailboxSettingsService.SmtpPort = this.SmtpPort;
            this.mailboxSettingsService.UseSSL = this.UseSSL;
            // ToArray hands the service a new array, so later edits to the list do not reach it
            // before the next save.
            this.mailboxSettingsService.AdditionalReceivers = this.AdditionalReceivers.ToArray();
            // Every field is written before Save, so a save also persists account data that was
            // never verified.
            this.mailboxSettingsService.Save();
        }

        /// <summary>
        /// The relay is checked by asking the mail web service whether it is up; the owner's own
        /// server by signing in to it with the account, which is saved when that works.
        /// </summary>
        private async Task VerifyAsync()
        {
            // In Regular mode, only the relay service's availability is checked, and the owner's
            // account fields are neither used nor saved.
            if (this.MailboxMode == MailboxMode.Regular)
            {
                bool available = await this.beepMailClientService.BeepMailClient.IsServiceAvailableAsync().ConfigureAwait(false);
                this.OwnerSettingsStatus = available ? MailboxOwnerSettingsStatus.ServiceAvailable : MailboxOwnerSettingsStatus.ServiceUnavailable;
                return;
            }

            // The verifier gets the host, port and SSL flag as settings and the address and
            // password as credentials, and it answers with a message status.
            var status = await this.mailboxVerifier.VerifyAsync(
                new MailboxSettings { Host = this.SmtpAddress, Port = this.SmtpPort, UseSSl = this.UseSSL },
                new MailboxCredentials { User = this.EmailAddress, Password = this.Password }).ConfigureAwait(false);
            switch (status)
            {
                // Only Sent counts as verified. The settings, including the mode and the
                // receivers, are then saved at once before the status is reported.
                case MimeMailboxMessageStatus.Sent:
                    this.SaveSettings();
                    this.OwnerSettingsStatus = MailboxOwnerSettingsStatus.SettingsVerifiedAndSaved;
                    break;

                // Refused is reported as wrong credentials, and every other status as wrong server
                // settings.
                case MimeMailboxMessageStatus.Refused:
                    this.OwnerSettingsStatus = MailboxOwnerSettingsStatus.WrongCredentials;
                    break;

                default:
                    this.OwnerSettingsStatus = MailboxOwnerSettingsStatus.WrongServerSettings;
                    break;
            }
        }
    }
}
