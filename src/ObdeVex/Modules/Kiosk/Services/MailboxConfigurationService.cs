/*
 * Stores the mailbox address and password in the Mailbox section of the injected configuration
 * manager. The getters always read the stored setting. The setters only stage a value in a private
 * field, so a value that is set but not yet saved is not what the getter returns until Save writes
 * it.
 */
using ObdeVex.Common.Tools;
using ObdeVex.Modules.Common.Tools;

namespace ObdeVex.Modules.Kiosk.Services
{
    public class MailboxConfigurationService
    {
        private ICustomConfigurationManager customConfiguration;
        private string mailboxAddress;
        private string mailboxPassword;

        public MailboxConfigurationService(ICustomConfigurationManager customConfiguration)
        {
            this.customConfiguration = customConfiguration;
        }

        public string Address
        {
            get => customConfiguration.GetSetting(CustomConfigurationSections.Mailbox, "Address");
            set => this.mailboxAddress = value;
        }

        public string Password
        {
            get => customConfiguration.GetSetting(CustomConfigurationSections.Mailbox, "Password");
            set => this.mailboxPassword = value;
        }
        
        /// <summary>
        /// Writes both staged fields together; a field never set since construction is passed as
        /// null.
        /// </summary>
        public void Save()
        {
            customConfiguration.SetSetting(CustomConfigurationSections.Mailbox, "Address", this.mailboxAddress);
            customConfiguration.SetSetting(CustomConfigurationSections.Mailbox, "Password", this.mailboxPassword);
        }
    }
}
