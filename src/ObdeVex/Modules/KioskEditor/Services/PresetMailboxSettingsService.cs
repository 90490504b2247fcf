/*
 * Holds a preset's mailbox settings, read from the preset settings of the current application
 * descriptor at construction and after each descriptor change. Save hands the service to
 * SettingsDescryptorBuilder to write them back. UseAdvancedMailboxSettings is not stored on its
 * own; it is derived from MailboxMode.
 */
using ObdeVex.Kiosk.Model;
using ObdeVex.Kiosk.Model.ApplicationDefinition;
using ObdeVex.Kiosk.Model.Services;
using ObdeVex.Modules.Kiosk.Enums;
using ObdeVex.Modules.Kiosk.Model;
using ObdeVex.Modules.Kiosk.Services;
using ObdeVex.Modules.Kiosk.Tools;
using System;
using PropertiesNames = ObdeVex.Kiosk.Model.PropertiesNames;

namespace ObdeVex.Modules.KioskEditor.Services
{
	public class PresetMailboxSettingsService : IMailboxSettingsService
	{
		#region fields
		private readonly IAppDescryptorService appDescryptorService;
		#endregion
		#region properties
		public string[] AdditionalReceivers
		{
			get; set;
		}

		public string BeepMailApiUrl
		{
			get; set;
		}

		public string EmailAddress
		{
			get; set;
		}

		public MailboxMode MailboxMode
		{
			get; set;
		}
        public string Password
		{
			get; set;
		}

		public string SmtpAddress
		{
			get; set;
		}

		public int SmtpPort
		{
			get; set;
		}

        /// <summary>
        /// This is true only for Advanced mode. The Regular mode set by the UseSpecialMailbox
        /// fallback gives false.
        /// </summary>
        public bool UseAdvancedMailboxSettings
			=> MailboxMode == MailboxMode.Advanced;

        public bool UseSSL
		{
			get; set;
		}
        #endregion
        #region constructor
        public PresetMailboxSettingsService(IAppDescryptorService appDescryptorService)
		{
			this.appDescryptorService = appDescryptorService;

			// Unlike the printout services, this one subscribes before the first load. If no
			// descriptor exists yet, the properties keep their defaults until the change event
			// fires.
			appDescryptorService.ApplicationDescryptorChanged += AppDescryptorService_ApplicationDescryptorChanged;

			LoadSettings();
		}
		#endregion
		#region IMailboxSettingsService implementation
		public void Save()
		{
			var settingsDescryptor = new SettingsDescryptorBuilder(appDescryptorService.ApplicationDescryptor.PresetSettingsDescryptor);

			settingsDescryptor.FillSettings(this);
		}
		#endregion
		#region private methods
		/// <summary>
		/// Properties are reset first, so values missing from the new descriptor do not survive
		/// from the old one.
		/// </summary>
		private void AppDescryptorService_ApplicationDescryptorChanged(object sender, System.EventArgs e)
		{
			PresetSettingsHelpers.ClearData(this);

			LoadSettings();
		}

		private void LoadSettings()
		{
			// With no descriptor, nothing is read and every property keeps its current value.
			if(appDescryptorService.ApplicationDescryptor != null)
			{
				// A missing receivers list becomes an empty array, so callers can enumerate it
				// without a null check.
				AdditionalReceivers = appDescryptorService.ApplicationDescryptor.GetAdditionalReceivers() ?? new string[0];

				// These lookups only fill locals. The matching properties are assigned together at
				// the end of the method.
				appDescryptorService.ApplicationDescryptor.PresetSettingsDescryptor.TryGetPropertyValue(PropertiesNames.PresetSettingsNames.MailAddress, out string emailAddress);
				appDescryptorService.ApplicationDescryptor.PresetSettingsDescryptor.TryGetPropertyValue(PropertiesNames.PresetSettingsNames.MailPassword, out string password);
				appDescryptorService.ApplicationDescryptor.PresetSettingsDescryptor.TryGetPropertyValue(PropertiesNames.PresetSettingsNames.MailSmtpAddress, out string smtpAddress);
				appDescryptorService.ApplicationDescryptor.PresetSettingsDescryptor.TryGetPropertyValue(PropertiesNames.PresetSettingsNames.MailSmtpPort, out int smtpPort);
				appDescryptorService.ApplicationDescryptor.PresetSettingsDescryptor.TryGetPropertyValue(PropertiesNames.PresetSettingsNames.MailUseSSL, out bool useSsl);
				appDescryptorService.ApplicationDescryptor.PresetSettingsDescryptor.TryGetPropertyValue(PropertiesNames.PresetSettingsNames.UseSpecialMailbox, out bool useSpecialMailbox);

				// When MailboxMode isn't stored, it falls back to the UseSpecialMailbox flag: true
				// gives Regular (the BeepMail relay) and false gives Advanced.
				if(appDescryptorService.ApplicationDescryptor.PresetSettingsDescryptor.
					TryGetPropertyValue(PropertiesNames.PresetSettingsNames.MailboxMode, out MailboxMode mailboxMode))
				{
					MailboxMode = mailboxMode;
				}
				else
				{
					MailboxMode = useSpecialMailbox? MailboxMode.Regular : MailboxMode.Advanced;
				}

				// BeepMailApiUrl changes only when the lookup succeeds. A stored null becomes
				// BeepMailClientService.DefaultBeepMailApiUrl, and a failed lookup leaves the
				// property as it was.
				if(appDescryptorService.ApplicationDescryptor.PresetSettingsDescryptor.TryGetPropertyValue(PropertiesNames.PresetSettingsNames.BeepMailApiUrl, out string beepMailApiUrl))
				{
					BeepMailApiUrl = beepMailApiUrl ?? BeepMailClientService.DefaultBeepMailApiUrl;
				}

				SmtpPort = smtpPort;
				SmtpAddress = smtpAddress;
				EmailAddress = emailAddress;
				Password = password;
				UseSSL = useSsl;
			}
		}
		#endregion
	}
}
