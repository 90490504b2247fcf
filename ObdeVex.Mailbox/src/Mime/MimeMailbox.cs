/*
 * Sends a finished MIME message over SMTP and turns the outcome into a status instead of an
 * exception. Each send builds its own client, which logs to the path given at that moment,
 * connects and signs in through MimeMailboxVerifier, sends, and then disconnects. A failure at any
 * step, including reading the settings or credentials, goes to MimeMailboxVerifier.StatusOf.
 * GetNewMessageBuilder gives a fresh builder on each call, so messages never share addresses or
 * body.
 */
using System;
using System.Threading.Tasks;
using MailKit;
using MailKit.Net.Smtp;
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
					await MimeMailboxVerifier.ConnectAndSignInAsync(client, settings, credentials).ConfigureAwait(false);
					await client.SendAsync(message).ConfigureAwait(false);
					// DisconnectAsync(true) ends the session with QUIT before the using block
					// disposes the client.
					await client.DisconnectAsync(true).ConfigureAwait(false);
				}

				return MimeMailboxMessageStatus.Sent;
			}
			catch (Exception exception)
			{
				return MimeMailboxVerifier.StatusOf(exception);
			}
		}
	}
}
