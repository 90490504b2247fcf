namespace ObdeVex.Mailbox.Interfaces
{
	/// <summary>
	/// Gives the file the mailbox appends its SMTP conversations to.
	/// </summary>
	public interface IMailLogFilePathProvider
	{
		string GetPath();
	}
}
