/*
 * Exposes mailbox options as properties that pass straight through to a Settings object, so each
 * set changes that object in memory, and Save persists it and then raises SettingsChanged.
 * MailboxMode is stored in Settings as text and parsed back to the enum on each read.
 * AdditionalReceivers lives only in this instance, not in Settings.
 */
using ObdeVex.Modules.Kiosk.Enums;
using ObdeVex.Modules.Kiosk.Properties;
using System;

namespace ObdeVex.Modules.Kiosk.Services
{
    public class MailboxSettingsService : IMailboxSettingsService
    {
        public string[] AdditionalReceivers { get; set; }

        public string BeepMailApiUrl { get => settings.BeepMailApiUrl; set => settings.BeepMailApiUrl = value; }

        public string EmailAddress
        {
            get => settings.EmailAddress;
            set => settings.EmailAddress = value;
        }

        public MailboxMode MailboxMode
        {
            get
            {
                // Empty or unparsable text falls back to Regular: stored "Advanced" gives Advanced
                // and stored "" gives Regular. Enum.TryParse also accepts numeric text.
                var isSuccess = Enum.TryParse<MailboxMode>(settings.MailboxMode, out var receivedMode);
                return isSuccess ? receivedMode : MailboxMode.Regular;
            }
            set { settings.MailboxMode = value.ToString(); }
        }

        public string Password
        {
            get => settings.EmailPassword;
            set => settings.EmailPassword = value;
        }

        public string SmtpAddress
        {
            get => settings.SmtpAddress;
            set => settings.SmtpAddress = value;
        }

        public int SmtpPort
        {
            get => settings.SmtpPort;
            set => settings.SmtpPort = value;
        }

        public bool UseAdvancedMailboxSettings => this.MailboxMode == MailboxMode.Advanced;

        public bool UseSSL
        {
            get => settings.UseSSL;
            set => settings.UseSSL = value;
        }

        public void Save()
        {
            settings.Save();
            // Raised only after settings.Save returns, so handlers read persisted values.
            SettingsChanged?.Invoke(this, EventArgs.Empty);
        }

        internal MailboxSettingsService(Settings settings)
        {
            this.settings = settings;
            // Starts empty rather than null so callers can enumerate it without a check.
            AdditionalReceivers = Array.Empty<string>();
        }

        internal event EventHandler SettingsChanged;

        private Settings settings;
    }
}
