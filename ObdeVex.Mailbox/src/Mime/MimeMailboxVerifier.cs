using System;
using System.Threading.Tasks;
using MailKit;
using MailKit.Net.Smtp;
using MailKit.Security;
using ObdeVex.Mailbox.Common;
using ObdeVex.Mailbox.Interfaces;

namespace ObdeVex.Mailbox.Mime
{
	/// <inheritdoc />
	public class MimeMailboxVerifier : IMailboxVerifier
	{
		/// <summary>
		/// Connects as MimeMailbox does (with SSL on: SSL on connect for port 465, else STARTTLS) and
		/// signs in when the server offers it and a user is given.
		/// </summary>
		public async Task<MimeMailboxMessageStatus> VerifyAsync(MailboxSettings settings, MailboxCredentials credentials)
		{
			try
			{
				using (SmtpClient client = new SmtpClient())
				{
					await ConnectAndSignInAsync(client, settings, credentials).ConfigureAwait(false);
					await client.DisconnectAsync(true).ConfigureAwait(false);
				}

				return MimeMailboxMessageStatus.Sent;
			}
			catch (Exception exception)
			{
				return StatusOf(exception);
			}
		}

		/// <summary>
		/// Connects the client to the server and signs in, the same way for sending and for verifying.
		/// With SSL on, the port decides: SSL on connect for 465, STARTTLS otherwise; a server that
		/// offers neither gets nothing. A server that offers no sign-in takes the client without one.
		/// </summary>
		internal static async Task ConnectAndSignInAsync(SmtpClient client, MailboxSettings settings, MailboxCredentials credentials)
		{
			SecureSocketOptions security = !settings.UseSSl ? SecureSocketOptions.None
				: settings.Port == 465 ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.StartTls;
			await client.ConnectAsync(settings.Host, settings.Port, security).ConfigureAwait(false);

			if (client.Capabilities.HasFlag(SmtpCapabilities.Authentication) && !string.IsNullOrEmpty(credentials.User))
			{
				await client.AuthenticateAsync(credentials.User, credentials.Password ?? string.Empty).ConfigureAwait(false);
			}
		}

		/// <summary>
		/// The status of a failed SMTP conversation: Refused when the server refuses the account or a
		/// command, Failed for anything else (no server, no secure connection...).
		/// </summary>
		internal static MimeMailboxMessageStatus StatusOf(Exception exception)
		{
			return exception is AuthenticationException || exception is SmtpCommandException
				? MimeMailboxMessageStatus.Refused
				: MimeMailboxMessageStatus.Failed;
		}
	}
}
