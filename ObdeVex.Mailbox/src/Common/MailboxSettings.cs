namespace ObdeVex.Mailbox.Common
{
	/// <summary>
	/// Where the SMTP server is and whether the connection is secured (SSL on connect or STARTTLS, as
	/// the port calls for).
	/// </summary>
	public class MailboxSettings
	{
		public string Host { get; set; }
		public int Port { get; set; }
		public bool UseSSl { get; set; }
	}
}
