/*
 * Thin wrapper over an IMailbox and a credentials provider. Callers build messages with the
 * mailbox's builder, send them through the mailbox, and get a status value back.
 */
using ObdeVex.Mailbox;
using ObdeVex.Mailbox.Common;
using ObdeVex.Mailbox.Interfaces;
using ObdeVex.Mailbox.Mime;
using MimeKit;
using System.Threading.Tasks;

namespace ObdeVex.Modules.Kiosk.Services
{
    public class MailboxService
    {
        private IMailbox mailbox;
        private IMailboxCredentialsProvider mailboxCredentialProvider;

        public MailboxService(IMailbox mailbox, IMailboxCredentialsProvider mailboxCredentialProvider)
        {
            this.mailbox = mailbox;
            this.mailboxCredentialProvider = mailboxCredentialProvider;
        }

        /// <summary>
        /// Read from the provider on every access and not cached.
        /// </summary>
        public MailboxCredentials MailboxCredentials => mailboxCredentialProvider.GetCredentials();

        public IMailboxMessageBuilder CreateMessageBuilder()
        {
            return mailbox.GetNewMessageBuilder();
        }

        public async Task<MimeMailboxMessageStatus> TrySendMailToUser(MimeMessage message)
        {
            return await mailbox.TrySendMessageAsync(message);
        }
    }
}
