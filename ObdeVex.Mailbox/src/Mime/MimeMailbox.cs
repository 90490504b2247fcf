using System;
using System.Threading.Tasks;
using MailKit;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;
using ObdeVex.Mailbox.Common;
using ObdeVex.Mailbox.Interfaces;

namespace ObdeVex.Mailbox.Mime
{
	/// <summary>
	/// Sends messages over SMTP (MailKit) with the settings and credentials read before each send, and
	/// appends each SMTP conversation to the mail log.
	/// </summary>
	public class MimeMailbox : IMailbox
	{
		private readonly IMailboxCredentialsProvider credentialsProvider;
		private readonly IMailLogFilePathProvider mailLogFilePathProvider;
		private readonly IMailboxSettingsProvider settingsProvider;

		public MimeMailbox(IMailboxSettingsProvider settingsProvider, IMailboxCredentialsProvider credentialsProvider, IMailLogFilePathProvider mailLogFilePathProvider)
		{
			this.settingsProvider = settingsProvider;
			this.credentialsProvider = credentialsProvider;
			this.mailLogFilePathProvider = mailLogFilePathProvider;
		}

		/// <inheritdoc />
		public IMailboxMessageBuilder GetNewMessageBuilder()
		{
			return new MimeMessageBuilder();
		}

		/// <inheritdoc />
		public async Task<MimeMailboxMessageStatus> TrySendMessageAsync(MimeMessage message)
		{
			try
			{
				MailboxSettings settings = settingsProvider.GetSettings();
				MailboxCredentials credentials = credentialsProvider.GetCredentials();

				using (SmtpClient client = new SmtpClient(new ProtocolLogger(mailLogFilePathProvider.GetPath())))
				{
					// With SSL on, the port decides: SSL on connect for 465, STARTTLS otherwise; a server
					// that offers neither gets nothing.
					SecureSocketOptions security = !settings.UseSSl ? SecureSocketOptions.None
						: settings.Port == 465 ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.StartTls;
					await client.ConnectAsync(settings.Host, settings.Port, security).ConfigureAwait(false);

					// A server that offers no sign-in takes the message without one.
					if (client.Capabilities.HasFlag(SmtpCapabilities.Authentication) && !string.IsNullOrEmpty(credentials.User))
					{
						await client.AuthenticateAsync(credentials.User, credentials.Password ?? string.Empty).ConfigureAwait(false);
					}

					await client.SendAsync(message).ConfigureAwait(false);
					await client.DisconnectAsync(true).ConfigureAwait(false);
				}

				return MimeMailboxMessageStatus.Sent;
			}
			catch (AuthenticationException)
			{
				return MimeMailboxMessageStatus.Refused;
			}
			catch (SmtpCommandException)
			{
				return MimeMailboxMessageStatus.Refused;
			}
			catch (Exception)
			{
				return MimeMailboxMessageStatus.Failed;
			}
		}
	}
}
