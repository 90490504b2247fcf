/*
 * Builds SMTP connection settings from the mailbox settings service: host from SmtpAddress, port
 * from SmtpPort and the SSL flag from UseSSL.
 */
using ObdeVex.Mailbox.Common;
using ObdeVex.Mailbox.Interfaces;

namespace ObdeVex.Modules.Kiosk.Services
{
    public class MailboxSettingsFromAppSettingsProvider : IMailboxSettingsProvider
    {
        public MailboxSettingsFromAppSettingsProvider(IMailboxSettingsService mailboxSettingsService)
        {
            this.mailboxSettingsService = mailboxSettingsService;
        }

        /// <summary>
        /// Built anew on each call from the service's current values, so nothing is cached here.
        /// </summary>
        public MailboxSettings GetSettings()
        {
            return new MailboxSettings
            {
                Host = mailboxSettingsService.SmtpAddress,
                Port = mailboxSettingsService.SmtpPort,
                UseSSl = mailboxSettingsService.UseSSL
            };
        }

        private IMailboxSettingsService mailboxSettingsService;
    }
}
