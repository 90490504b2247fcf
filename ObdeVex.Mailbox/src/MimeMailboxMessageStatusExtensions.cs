using ObdeVex.Mailbox.Mime;

namespace ObdeVex.Mailbox
{
	public static class MimeMailboxMessageStatusExtensions
	{
		/// <summary>
		/// True while the message has not been sent, so the caller keeps it for another attempt.
		/// </summary>
		public static bool IsNextAttemptNeeded(this MimeMailboxMessageStatus status)
		{
			return status != MimeMailboxMessageStatus.Sent;
		}
	}
}
