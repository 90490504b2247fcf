using System.Threading.Tasks;
using ObdeVex.Mailbox.Common;
using ObdeVex.Mailbox.Mime;

namespace ObdeVex.Mailbox.Interfaces
{
	/// <summary>
	/// Checks a mailbox's settings for the mailbox settings page (011's MailboxSettingsViewModel).
	/// </summary>
	public interface IMailboxVerifier
	{
		/// <summary>
		/// Signs in to the server without sending: Sent when server and account are good, Refused
		/// when the server refuses the account, Failed when the server cannot be reached.
		/// </summary>
		Task<MimeMailboxMessageStatus> VerifyAsync(MailboxSettings settings, MailboxCredentials credentials);
	}
}
