/*
 * Supplies mail login credentials from the Address and Password entries of the Mailbox
 * configuration section, the same entries MailboxConfigurationService reads and writes.
 */
using ObdeVex.Common.Tools;
using ObdeVex.Mailbox.Common;
using ObdeVex.Mailbox.Interfaces;
using ObdeVex.Modules.Common.Tools;

namespace ObdeVex.Modules.Kiosk.Services
{
    public class MailboxCredentialsFromAppConfigProvider : IMailboxCredentialsProvider
    {
        public MailboxCredentialsFromAppConfigProvider(ICustomConfigurationManager customConfiguration)
        {
            this.customConfiguration = customConfiguration;
        }

        /// <summary>
        /// Both entries are read anew on each call, so a value saved through the configuration
        /// manager appears in the next result; Address becomes User.
        /// </summary>
        public MailboxCredentials GetCredentials()
        {
            return new MailboxCredentials
            {
                User = customConfiguration.GetSetting(CustomConfigurationSections.Mailbox, "Address"),
                Password = customConfiguration.GetSetting(CustomConfigurationSections.Mailbox, "Password")
            };
        }

        private ICustomConfigurationManager customConfiguration;
    }
}
