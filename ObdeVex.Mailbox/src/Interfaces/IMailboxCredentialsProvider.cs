using ObdeVex.Mailbox.Common;

namespace ObdeVex.Mailbox.Interfaces
{
	/// <summary>
	/// Gives the mailbox account; read before each send.
	/// </summary>
	public interface IMailboxCredentialsProvider
	{
		MailboxCredentials GetCredentials();
	}
}
