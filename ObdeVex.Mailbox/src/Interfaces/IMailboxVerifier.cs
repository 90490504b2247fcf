namespace ObdeVex.Mailbox.Interfaces
{
	/// <summary>
	/// Checks a mailbox's settings for the mailbox settings page. That page is not in the program, and
	/// nothing else calls a verifier, so it has no members yet.
	/// </summary>
	public interface IMailboxVerifier
	{
	}
}
