/*
 * Builds the mail log file's path by appending the file name "mailbox.log" directly to the disk
 * storage provider's storage path.
 */
using Bralera.Common.Services;
using ObdeVex.Mailbox.Interfaces;

namespace ObdeVex.Modules.Kiosk.Services.Mailbox
{
	/// <inheritdoc />
	public class MailLogFilePathProvider : IMailLogFilePathProvider
	{
		private DiskStorageProvider diskStorageProvider;

		public MailLogFilePathProvider(DiskStorageProvider diskStorageProvider)
		{
			this.diskStorageProvider = diskStorageProvider;
		}

		/// <inheritdoc />
		public string GetPath()
		{
			// No separator is inserted, so the file lies inside the storage folder only when
			// StoragePath already ends with one.
			return this.diskStorageProvider.StoragePath + "mailbox.log";
		}
	}
}
