/*
 * Sends an examination-result file by email, either to the mailbox owner together with the
 * configured extra receivers, or to one patient. Each method opens the attachment file as a stream
 * and reads the mailbox mode. In Regular mode it hands the stream to the BeepMail client. In any
 * other mode it builds a MIME message with the mailbox service's builder and sends it through the
 * same mailbox service. Every failure, including exceptions from opening the file, building
 * addresses or sending, is logged and reported as false, never thrown.
 */
using Bralera.Common.Logging;
using ObdeVex.AutoTestTools.Services;
using ObdeVex.Mailbox;
using ObdeVex.Mailbox.Interfaces;
using ObdeVex.Mailbox.Mime;
using ObdeVex.Model;
using ObdeVex.Modules.Kiosk.Enums;
using ObdeVex.Modules.Kiosk.Services.Abstract;
using Prism.Ioc;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace ObdeVex.Modules.Kiosk.Services
{
	/// <summary>
	/// Сервис отправки результатов
	/// </summary>
	public class ResultsSendingService
	{
		/// <summary>
		/// The BeepMail client service serves Regular mode; the mailbox service serves every other
		/// mode and also supplies the owner's address in both modes.
		/// </summary>
		private readonly BeepMailClientService beepMailClientService;
		private readonly IMailboxSettingsService mailboxSettingsService;
		private readonly IKioskPrintoutSettingsService printoutSettingsService;
		private ILogger logger;
		private MailboxService mailboxService;

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="mailboxService">Сервис вызова менеджера отправки почты</param>
		/// <param name="logger">Логгер</param>
		/// <param name="printoutSettingsService">Сервис доступа к настройкам конфигурации</param>
		/// <param name="mailboxSettingsService">Сервис доступа к настройкам конфигурации почтового ящика</param>
		/// <param name="beepMailClientService">Сервис обращения к BeepMail API</param>
		public ResultsSendingService(
			MailboxService mailboxService,
			ILogger logger,
			IKioskPrintoutSettingsService printoutSettingsService,
			IMailboxSettingsService mailboxSettingsService,
			BeepMailClientService beepMailClientService)
		{
			this.mailboxService = mailboxService;
			this.logger = logger;
			this.printoutSettingsService = printoutSettingsService;
			this.mailboxSettingsService = mailboxSettingsService;
			this.beepMailClientService = beepMailClientService;
		}

		/// <summary>
		/// Попытайся послать письмо владельцу ящика
		/// </summary>
		/// <param name="attachmentFile">Файл вложения</param>
		/// <param name="friendlyName">Имя возвращаемого файла</param>
		/// <returns>Получилось/не получилось</returns>
		public async Task<bool> TryToRequestMailToOwnerAsync(FileInfo attachmentFile, string friendlyName)
		{
			// Any exception below, such as a missing file under FileMode.Open or an address
			// without "@", is caught and turned into false.
			try
			{
				// The using block keeps the stream open until every send has been awaited and then
				// disposes it.
				using (var attachmentStream = File.Open(attachmentFile.FullName, FileMode.Open))
				{
					var mailboxReceiver = mailboxService.MailboxCredentials.User;
					// ToList makes a copy, so adding the owner below does not change the
					// configured receivers.
					var additionalReceivers = mailboxSettingsService.AdditionalReceivers.ToList();
					// Adds the owner only when absent, so the owner is never mailed twice and the
					// list always holds at least one address.
					if (!additionalReceivers.Contains(mailboxReceiver))
					{
						additionalReceivers.Add(mailboxReceiver);
					}

					// BeepMail
					if (mailboxSettingsService.MailboxMode == MailboxMode.Regular)
					{
						// Every receiver is tried even after a failure; the result is true only
						// when every response is non-null and reports a success status.
						bool success = true;
						foreach (var receiver in additionalReceivers)
						{
							var responseMessage = await beepMailClientService.BeepMailClient
								.MessageUserAsync(
									string.Empty,
									receiver,
									null,
									attachmentStream,
									null,
									null)
								.ConfigureAwait(false);
							// A null response counts as a failure, and once success is false it
							// stays false.
							success = success && (responseMessage?.IsSuccessStatusCode ?? false);
						}

						return success;
					}

					// Builds a single message that lists every receiver as a To address, instead
					// of sending one message per receiver.
					IMailboxMessageBuilder builder = mailboxService.CreateMessageBuilder();
					builder
						.AddFrom(mailboxReceiver.Remove(mailboxReceiver.IndexOf("@")), mailboxReceiver)
						.SetSubject("Audiometry examination results")
						.SetHtmlBody("<b> Result in attachment!")
						.AddAttachment(friendlyName, attachmentStream);

					// The same "@" split gives each receiver's display name, so any receiver
					// without "@" also ends in false.
					additionalReceivers.ForEach(receiver =>
					{
						builder.AddTo(receiver.Remove(receiver.IndexOf("@")), receiver);
					});

					var sendStatus = await mailboxService
						.TrySendMailToUser(builder.BuildMailboxMessage())
						.ConfigureAwait(false);
					// Success means the returned status needs no further attempt.
					return !sendStatus.IsNextAttemptNeeded();
				}
			}
			catch (Exception ex)
			{
				logger.Logformat(LogType.Error, ex.StackTrace + "|" + ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Попытайся отправить письмо с результатами пациенту
		/// </summary>
		/// <param name="toName">Имя пациента</param>
		/// <param name="toAddress">Email пациента</param>
		/// <param name="attachmentFile">Файл вложения</param>
		/// <returns>Получилось/не получилось</returns>
		public async Task<bool> TryToRequestMailToPatientAsync(string toName, string toAddress, FileInfo attachmentFile)
		{
			// Every exception is caught here except one thrown while reading the custom body,
			// which only logs an error.
			try
			{
				var defaultTitle = "Audiometry examination results";
				var defaultBody = "<b> Result in attachment!";
				// When custom contents are enabled, the custom title and body replace both
				// defaults.
				if (this.printoutSettingsService.UseCutomEmailContents)
				{
					// The body is cleared first, so if reading the custom body throws, the mail
					// goes out with an empty body but still with the custom title.
					defaultBody = string.Empty;

					defaultTitle = this.printoutSettingsService.EmailTitle;
					try
					{
						defaultBody = this.printoutSettingsService.EmailBody;
					}
					catch
					{
						logger.Logformat(LogType.Error, "Couldn't convert flowDoc to HTML");
					}
				}

				// OpenOrCreate means a missing path yields a new empty file rather than an
				// exception.
				using (var attachmentStream = File.Open(attachmentFile.FullName, FileMode.OpenOrCreate))
				{
					if (this.mailboxSettingsService.MailboxMode == MailboxMode.Regular)
					{
						var responseMessage = await this.beepMailClientService.BeepMailClient
							.MessageUserAsync(toAddress, string.Empty, attachmentStream, null, defaultTitle, defaultBody)
							.ConfigureAwait(false);

						// Unlike the owner path, this reads IsSuccessStatusCode directly on the
						// response without a null check.
						return responseMessage.IsSuccessStatusCode;
					}
					else
					{
						IMailboxMessageBuilder builder = this.mailboxService.CreateMessageBuilder();

						var username = this.mailboxService.MailboxCredentials.User;

						this.logger.Logformat(LogType.Info, "Create new message start");

						// Sender is the mailbox owner, with a display name taken from the text
						// before "@", and the patient is the only recipient.
						builder
							.AddFrom(username.Remove(username.IndexOf("@")), username)
							.AddTo(toName, toAddress)
							.SetSubject(defaultTitle)
							.SetHtmlBody(defaultBody);

						this.logger.Logformat(LogType.Info, "Adding attachment start");

						// The attachment name is always "Results.pdf", whatever the source file is
						// called.
						builder.AddAttachment("Results.pdf", attachmentStream);

						this.logger.Logformat(LogType.Info, "Try send mail to user start");

						MimeMailboxMessageStatus sendStatus = await this.mailboxService
							.TrySendMailToUser(builder.BuildMailboxMessage())
							.ConfigureAwait(false);

						// True when the send status reports that no further attempt is needed.
						return !sendStatus.IsNextAttemptNeeded();
					}
				}
			}
			catch (Exception ex)
			{
				// Stack trace and message are joined with "|" so that both fit in a single error
				// log line.
				this.logger.Logformat(LogType.Error, ex.StackTrace + "|" + ex.Message);
				return false;
			}
		}
	}
}
