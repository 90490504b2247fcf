using ObdeVex.Mailbox.Common;

namespace ObdeVex.Mailbox.Interfaces
{
	/// <summary>
	/// Gives the SMTP server settings; read before each send.
	/// </summary>
	public interface IMailboxSettingsProvider
	{
		MailboxSettings GetSettings();
	}
}
