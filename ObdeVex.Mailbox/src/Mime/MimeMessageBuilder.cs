/*
 * Builds a MimeMessage through chained calls. Addresses and subject go straight onto one message,
 * while the HTML body and attachments gather in a BodyBuilder until BuildMailboxMessage turns them
 * into the message body.
 */
using System.IO;
using MimeKit;
using ObdeVex.Mailbox.Interfaces;

namespace ObdeVex.Mailbox.Mime
{
	/// <inheritdoc />
	public class MimeMessageBuilder : IMailboxMessageBuilder
	{
		private readonly BodyBuilder bodyBuilder = new BodyBuilder();
		private readonly MimeMessage message = new MimeMessage();

		/// <inheritdoc />
		public IMailboxMessageBuilder AddFrom(string name, string address)
		{
			message.From.Add(new MailboxAddress(name, address));
			return this;
		}

		/// <inheritdoc />
		public IMailboxMessageBuilder AddTo(string name, string address)
		{
			message.To.Add(new MailboxAddress(name, address));
			return this;
		}

		/// <inheritdoc />
		public IMailboxMessageBuilder SetSubject(string subject)
		{
			message.Subject = subject;
			return this;
		}

		/// <inheritdoc />
		public IMailboxMessageBuilder SetHtmlBody(string htmlBody)
		{
			bodyBuilder.HtmlBody = htmlBody;
			return this;
		}

		/// <inheritdoc />
		public IMailboxMessageBuilder AddAttachment(string fileName, Stream content)
		{
			// The content is read here, so the stream may be closed before the message is sent.
			bodyBuilder.Attachments.Add(fileName, content);
			return this;
		}

		/// <inheritdoc />
		public MimeMessage BuildMailboxMessage()
		{
			// The body is made only here, so body or attachment changes after this call reach the
			// message only on another build, and that build returns the same instance again.
			message.Body = bodyBuilder.ToMessageBody();
			return message;
		}
	}
}
