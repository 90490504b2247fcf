/*
 * Runs BeepMailClient against a BeepMailStandIn service on loopback built with a known key, and
 * checks the mails that service records in its Outbox. Each test creates the service in a using
 * block so it stops afterwards. The client gets a new HttpClient, the service's Url and a key. The
 * tests cover mailing result PDFs to an owner and a patient, addresses with + or &, and how
 * availability checks and sending behave with a wrong key or with nothing listening.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using BeepMailApi;
using Bralera.Azure.BeepMailApi.Client;
using Xunit;

namespace ObdeVex.Tests
{
    /// <summary>
    /// BeepMailClient against the BeepMail stand-in (stubs/BeepMailApi) on 127.0.0.1.
    /// </summary>
    public class Part014BeepMailTests
    {
        /// <summary>
        /// Every service is built with this key; a client given any other key is turned away.
        /// </summary>
        private const string Key = "test-key";

        private static MemoryStream Pdf(string text)
        {
            var stream = new MemoryStream();
            // The %PDF-1.4 prefix makes the bytes look like a PDF, and the text after it lets each
            // test tell the attachments apart.
            byte[] bytes = Encoding.ASCII.GetBytes("%PDF-1.4 " + text);
            stream.Write(bytes, 0, bytes.Length);
            return stream;
        }

        [Fact]
        public async Task ResultsAreMailedToTheOwnerAndThePatient()
        {
            using (var service = new BeepMailStandIn(Key))
            {
                var client = new BeepMailClient(new HttpClient(), service.Url, Key);

                // An owner-only call: the patient address and PDF are null, so one mail goes out.
                HttpResponseMessage toOwner = await client.MessageUserAsync(null, "owner@clinic.example", null, Pdf("owner"));
                // A patient call with its own subject and HTML body, which the owner call leaves
                // out.
                HttpResponseMessage toPatient = await client.MessageUserAsync("ann@example.com", null, Pdf("patient"), null, "Your hearing test", "<p>Dear Ann</p>");

                Assert.Equal(HttpStatusCode.OK, toOwner.StatusCode);
                Assert.Equal(HttpStatusCode.OK, toPatient.StatusCode);
                SentMail owner = service.Outbox[0];
                SentMail patient = service.Outbox[1];
                Assert.Equal("owner@clinic.example", owner.To);
                // The owner's attachment is expected under the name ownerResult, which the caller
                // never passes.
                Assert.Equal("ownerResult", owner.AttachmentName);
                Assert.Equal("%PDF-1.4 owner", Encoding.ASCII.GetString(owner.Attachment));
                Assert.Equal("ann@example.com", patient.To);
                Assert.Equal("Your hearing test", patient.Subject);
                Assert.Equal("<p>Dear Ann</p>", patient.Html);
                Assert.Equal("%PDF-1.4 patient", Encoding.ASCII.GetString(patient.Attachment));
            }
        }

        [Fact]
        public async Task AddressesWithPlusOrAmpersandReachTheServiceWhole()
        {
            using (var service = new BeepMailStandIn(Key))
            {
                var client = new BeepMailClient(new HttpClient(), service.Url, Key);

                // With both addresses and both PDFs, one call sends two mails, the owner's first,
                // as the Outbox order below shows.
                HttpResponseMessage response = await client.MessageUserAsync("ann+kiosk@example.com", "r&d@clinic.example", Pdf("patient"), Pdf("owner"));

                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.Equal(new[] { "r&d@clinic.example", "ann+kiosk@example.com" }, service.Outbox.Select(m => m.To).ToArray());
            }
        }

        [Fact]
        public async Task AvailabilityIsTheServicesAnswer()
        {
            // A free port with nothing listening on it, so calls to it get no answer.
            int closedPort = Loopback.FreePort();
            var nobody = new Uri("http://127.0.0.1:" + closedPort + "/api/SimpleResults");

            using (var service = new BeepMailStandIn(Key))
            {
                Assert.True(await new BeepMailClient(new HttpClient(), service.Url, Key).IsServiceAvailableAsync());
                // With a wrong key the service answers no, and the empty Outbox shows that
                // availability checks send no mail.
                Assert.False(await new BeepMailClient(new HttpClient(), service.Url, "wrong").IsServiceAvailableAsync());
                Assert.Empty(service.Outbox);
            }
            Assert.False(await new BeepMailClient(new HttpClient(), nobody, Key).IsServiceAvailableAsync());
            // With no listener, sending returns null instead of a response or an exception.
            Assert.Null(await new BeepMailClient(new HttpClient(), nobody, Key).MessageUserAsync("ann@example.com", null, Pdf("patient"), null));
        }
    }
}
