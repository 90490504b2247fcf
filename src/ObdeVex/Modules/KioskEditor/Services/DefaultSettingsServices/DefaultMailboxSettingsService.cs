/*
 * Holds mailbox settings only in memory, and Save writes nothing. AdditionalReceivers starts as an
 * empty array rather than null. The API address starts at the client service's default.
 */
using ObdeVex.Modules.Kiosk.Enums;
using ObdeVex.Modules.Kiosk.Services;

namespace ObdeVex.Modules.KioskEditor.Services.DefaultSettingsServices
{
    public class DefaultMailboxSettingsService : IMailboxSettingsService
    {
        #region Properties

        public string[] AdditionalReceivers { get; set; } = new string[0];

        public string SmtpAddress { get; set; }

        public int SmtpPort { get; set; }
        /// <summary>
        /// With no setter and no initializer, this keeps the bool default of false for the life of
        /// the instance.
        /// </summary>
        public bool UseAdvancedMailboxSettings { get; }
        public bool UseSSL { get; set; }
        public MailboxMode MailboxMode { get; set; }
        public string EmailAddress { get; set; }
        public string Password { get; set; }
        public string BeepMailApiUrl { get; set; } = BeepMailClientService.DefaultBeepMailApiUrl;
        #endregion Properties

        public void Save() { }
    }
}
