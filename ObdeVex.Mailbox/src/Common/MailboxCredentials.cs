namespace ObdeVex.Mailbox.Common
{
	/// <summary>
	/// The account the mailbox signs in with on the SMTP server; the user is also the sender's address.
	/// </summary>
	public class MailboxCredentials
	{
		public string User { get; set; }
		public string Password { get; set; }
	}
}
