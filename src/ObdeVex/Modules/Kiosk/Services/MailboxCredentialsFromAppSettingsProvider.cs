/*
 * Supplies mail login credentials from the mailbox settings service, mapping EmailAddress to User
 * and Password to Password.
 */
using ObdeVex.Mailbox.Common;
using ObdeVex.Mailbox.Interfaces;

namespace ObdeVex.Modules.Kiosk.Services
{
    public class MailboxCredentialsFromAppSettingsProvider : IMailboxCredentialsProvider
    {
        public MailboxCredentialsFromAppSettingsProvider(IMailboxSettingsService mailboxSettingsService)
        {
            this.mailboxSettingsService = mailboxSettingsService;
        }

        /// <summary>
        /// A new object is built from the service's current values on each call, so nothing is
        /// cached here.
        /// </summary>
        public MailboxCredentials GetCredentials()
        {
            return new MailboxCredentials
            {
                Password = mailboxSettingsService.Password,
                User = mailboxSettingsService.EmailAddress,
            };
        }

        private IMailboxSettingsService mailboxSettingsService;
    }
}
