/*
 * Sends mail through MimeMailbox to a local netDumbster server and checks the status that comes
 * back. A mail with a PDF attachment arrives intact. A refused receiver and a port with nothing
 * listening give statuses that call for another attempt, and SSL against a server without STARTTLS
 * fails. One Account object supplies the settings, the credentials and the log path, and each test
 * gets its own temporary folder for the PDF and the SMTP log, which Dispose deletes.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using netDumbster.smtp;
using ObdeVex.Mailbox;
using ObdeVex.Mailbox.Common;
using ObdeVex.Mailbox.Interfaces;
using ObdeVex.Mailbox.Mime;
using Xunit;

namespace ObdeVex.Tests
{
	/// <summary>
	/// The ObdeVex.Mailbox library: result mails sent over SMTP to the fake SMTP server netDumbster,
	/// which the tests start on 127.0.0.1.
	/// </summary>
	public class MailboxTests : IDisposable
	{
		/// <summary>
		/// xUnit creates a new instance for each test, so each test gets its own folder under a new
		/// GUID.
		/// </summary>
		private readonly string folder = Path.Combine(Path.GetTempPath(), "mailbox-" + Guid.NewGuid().ToString("N"));

		public MailboxTests()
		{
			Directory.CreateDirectory(folder);
		}

		public void Dispose()
		{
			// Deletes recursively, removing the PDF and the mail log with the folder.
			Directory.Delete(folder, true);
		}

		private class Account : IMailboxSettingsProvider, IMailboxCredentialsProvider, IMailLogFilePathProvider
		{
			public MailboxSettings Settings { get; set; }
			public MailboxCredentials Credentials { get; set; } = new MailboxCredentials { User = "kiosk@results.example", Password = "secret" };
			public string LogPath { get; set; }

			public MailboxSettings GetSettings() => Settings;
			public MailboxCredentials GetCredentials() => Credentials;
			public string GetPath() => LogPath;
		}

		private Account AccountOn(int port)
		{
			// Points at loopback with SSL off, because the server speaks plain SMTP; the log goes
			// into the test's own folder.
			return new Account
			{
				Settings = new MailboxSettings { Host = "127.0.0.1", Port = port, UseSSl = false },
				LogPath = Path.Combine(folder, "mailbox.log")
			};
		}

		private static SimpleSmtpServer StartServer()
		{
			// A random port avoids clashes with other servers; tests read the chosen port back
			// from server.Configuration.
			return Configuration.Configure().WithAddress(IPAddress.Loopback).WithRandomPort().Build();
		}

		[Fact]
		public async Task AResultMailWithItsPdfReachesTheServer()
		{
			byte[] pdf = Encoding.ASCII.GetBytes("%PDF-1.4 result of the hearing test");
			string pdfPath = Path.Combine(folder, "2024-05-01_Smith_7_Owner.pdf");
			File.WriteAllBytes(pdfPath, pdf);

			using (SimpleSmtpServer server = StartServer())
			{
				Account account = AccountOn(server.Configuration.Port);
				IMailbox mailbox = new MimeMailbox(account, account, account);

				MimeMailboxMessageStatus status;
				using (FileStream attachment = File.Open(pdfPath, FileMode.Open))
				{
					IMailboxMessageBuilder builder = mailbox.GetNewMessageBuilder();
					builder
						.AddFrom("kiosk", "kiosk@results.example")
						.AddTo("Ann Smith", "ann.smith@patients.example")
						.SetSubject("Audiometry examination results")
						.SetHtmlBody("<b> Result in attachment!")
						.AddAttachment("Results.pdf", attachment);
					MimeKit.MimeMessage sent = builder.BuildMailboxMessage();
					// netDumbster reads each attachment's Content-ID through System.Net.Mail, which under
					// Mono is null for a part without one, and then drops the connection: give it one.
					foreach (MimeKit.MimeEntity entity in sent.Attachments)
					{
						entity.ContentId = MimeKit.Utils.MimeUtils.GenerateMessageId();
					}
					status = await mailbox.TrySendMessageAsync(sent);
				}

				Assert.Equal(MimeMailboxMessageStatus.Sent, status);
				// Sent needs no further attempt.
				Assert.False(status.IsNextAttemptNeeded());

				SmtpMessage received = Assert.Single(server.ReceivedEmail);
				Assert.Equal("kiosk@results.example", received.FromAddress.Address);
				Assert.Equal("ann.smith@patients.example", Assert.Single(received.ToAddresses).Address);
				Assert.Equal("Audiometry examination results", received.Subject);
				// The HTML body is searched as raw text, so the tag is expected unchanged.
				Assert.Contains(received.MessageParts, p => p.BodyData.Contains("<b> Result in attachment!"));

				// netDumbster keeps the raw message: the attachment is read back from it with MimeKit.
				MimeKit.MimeMessage message = MimeKit.MimeMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(received.Data)));
				// Exactly one attachment with a MIME part comes back, under the name given to the
				// builder, and its decoded content must equal the file byte for byte.
				MimeKit.MimePart part = Assert.Single(message.Attachments.OfType<MimeKit.MimePart>());
				Assert.Equal("Results.pdf", part.FileName);
				Assert.Equal("application/pdf", part.ContentType.MimeType);
				MemoryStream content = new MemoryStream();
				part.Content.DecodeTo(content);
				Assert.Equal(pdf, content.ToArray());
			}

			// The SMTP conversation is appended to the mail log.
			Assert.Contains("Audiometry examination results", File.ReadAllText(Path.Combine(folder, "mailbox.log")));
		}

		[Fact]
		public async Task AMailTheServerRefusesOrCannotTakeNeedsAnotherAttempt()
		{
			using (SimpleSmtpServer server = StartServer())
			{
				Account account = AccountOn(server.Configuration.Port);
				IMailbox mailbox = new MimeMailbox(account, account, account);

				// netDumbster answers "451 Address is invalid." to a receiver whose domain is shorter than five characters.
				MimeKit.MimeMessage refused = mailbox.GetNewMessageBuilder()
					.AddFrom("kiosk", "kiosk@results.example")
					.AddTo("Owner", "owner@x.io")
					.SetSubject("Audiometry examination results")
					.SetHtmlBody("<b> Result in attachment!")
					.BuildMailboxMessage();
				// Refused rather than Failed: the server answered, so both the status and the log
				// record the 451 reply.
				MimeMailboxMessageStatus status = await mailbox.TrySendMessageAsync(refused);

				Assert.Equal(MimeMailboxMessageStatus.Refused, status);
				Assert.True(status.IsNextAttemptNeeded());
				Assert.Equal(0, server.ReceivedEmailCount);
				Assert.Contains("451", File.ReadAllText(account.LogPath));

				// With SSL on, a server that offers no STARTTLS gets nothing.
				account.Settings.UseSSl = true;
				MimeKit.MimeMessage clear = mailbox.GetNewMessageBuilder()
					.AddFrom("kiosk", "kiosk@results.example")
					.AddTo("Ann Smith", "ann.smith@patients.example")
					.BuildMailboxMessage();
				// Failed, and the server counts no mail, because the client will not go on without
				// encryption.
				Assert.Equal(MimeMailboxMessageStatus.Failed, await mailbox.TrySendMessageAsync(clear));
				Assert.Equal(0, server.ReceivedEmailCount);
			}

			// No server listening on the port.
			int closedPort = Loopback.FreePort();

			Account nowhere = AccountOn(closedPort);
			MimeKit.MimeMessage message = new MimeMailbox(nowhere, nowhere, nowhere).GetNewMessageBuilder()
				.AddFrom("kiosk", "kiosk@results.example")
				.AddTo("Ann Smith", "ann.smith@patients.example")
				.BuildMailboxMessage();
			MimeMailboxMessageStatus unsent = await new MimeMailbox(nowhere, nowhere, nowhere).TrySendMessageAsync(message);

			// Failing to connect gives Failed, and like Refused it asks for another attempt.
			Assert.Equal(MimeMailboxMessageStatus.Failed, unsent);
			Assert.True(unsent.IsNextAttemptNeeded());
		}
	}
}
