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
					SecureSocketOptions security = !settings.UseSSl ? SecureSocketOptions.None
						: settings.Port == 465 ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.StartTls;
					await client.ConnectAsync(settings.Host, settings.Port, security).ConfigureAwait(false);

					if (client.Capabilities.HasFlag(SmtpCapabilities.Authentication) && !string.IsNullOrEmpty(credentials.User))
					{
						await client.AuthenticateAsync(credentials.User, credentials.Password ?? string.Empty).ConfigureAwait(false);
					}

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
