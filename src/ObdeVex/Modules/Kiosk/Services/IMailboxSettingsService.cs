/*
 * Mailbox credentials, SMTP endpoint, SSL flag, mode and additional receivers, persisted with
 * Save.
 */
using ObdeVex.Modules.Kiosk.Enums;
using System;

namespace ObdeVex.Modules.Kiosk.Services
{
    public interface IMailboxSettingsService
    {
        string BeepMailApiUrl { get; set; }
        string EmailAddress { get; set; }
        MailboxMode MailboxMode { get; set; }
        string Password { get; set; }
        string SmtpAddress { get; set; }
        int SmtpPort { get; set; }
        string[] AdditionalReceivers { get; set; }

        /// <summary>
        /// Marked obsolete and read-only. MailboxMode carries the mode selection instead.
        /// </summary>
        [Obsolete]
        bool UseAdvancedMailboxSettings { get; }
        bool UseSSL { get; set; }

        void Save();
    }
}
