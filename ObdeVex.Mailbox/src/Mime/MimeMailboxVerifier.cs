using ObdeVex.Mailbox.Interfaces;

namespace ObdeVex.Mailbox.Mime
{
	/// <inheritdoc />
	public class MimeMailboxVerifier : IMailboxVerifier
	{
	}
}
