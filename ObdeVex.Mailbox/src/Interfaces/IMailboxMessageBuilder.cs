using System.IO;
using MimeKit;

namespace ObdeVex.Mailbox.Interfaces
{
	/// <summary>
	/// Fluent builder of one mail message with an HTML body and attachments.
	/// </summary>
	public interface IMailboxMessageBuilder
	{
		IMailboxMessageBuilder AddFrom(string name, string address);
		IMailboxMessageBuilder AddTo(string name, string address);
		IMailboxMessageBuilder SetSubject(string subject);
		IMailboxMessageBuilder SetHtmlBody(string htmlBody);

		/// <summary>
		/// Adds the content of <paramref name="content"/>, from its current position, as an attachment
		/// named <paramref name="fileName"/>; the content type follows the file name's extension.
		/// </summary>
		IMailboxMessageBuilder AddAttachment(string fileName, Stream content);

		MimeMessage BuildMailboxMessage();
	}
}
