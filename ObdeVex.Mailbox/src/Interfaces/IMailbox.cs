using System.Threading.Tasks;
using MimeKit;
using ObdeVex.Mailbox.Mime;

namespace ObdeVex.Mailbox.Interfaces
{
	/// <summary>
	/// A mailbox that sends messages through its server.
	/// </summary>
	public interface IMailbox
	{
		IMailboxMessageBuilder GetNewMessageBuilder();

		/// <summary>
		/// Sends the message; failures are given as the status, not thrown.
		/// </summary>
		Task<MimeMailboxMessageStatus> TrySendMessageAsync(MimeMessage message);
	}
}
