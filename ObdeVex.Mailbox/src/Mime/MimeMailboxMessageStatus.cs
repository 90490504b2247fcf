namespace ObdeVex.Mailbox.Mime
{
	/// <summary>
	/// How sending a message ended.
	/// </summary>
	public enum MimeMailboxMessageStatus
	{
		/// <summary>The server took the message.</summary>
		Sent,
		/// <summary>The server answered but refused the sign-in, the sender, a receiver or the message.</summary>
		Refused,
		/// <summary>The message did not reach the server: no connection, a broken one, or settings that do not fit.</summary>
		Failed
	}
}
