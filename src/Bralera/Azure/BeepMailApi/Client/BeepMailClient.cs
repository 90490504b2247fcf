/*
 * Sends multipart form POSTs to a mail service URL, with the API key added as a "code" query
 * parameter. The probe method posts one empty part and reports whether the status was a success.
 * The send method adds the owner and patient values to the query string and attaches the result
 * streams, subject and HTML body as named form parts. Both methods catch HttpRequestException and
 * return false or null instead of throwing.
 */
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Bralera.Azure.BeepMailApi.Client
{
    public class BeepMailClient
    {
        public System.Uri ServiceUrl { get; }
        private readonly string apiKey;
        private readonly HttpClient httpClient;

        public BeepMailClient(HttpClient httpClient, System.Uri serviceUrl, string apiKey)
        {
            this.httpClient = httpClient;
            this.apiKey = apiKey;
            ServiceUrl = serviceUrl;
        }

        /// <summary>
        /// Returns true only for a 2xx status. Any other status returns false, as does a
        /// network-level HttpRequestException. Other exception types still propagate to the caller.
        /// </summary>
        public async Task<bool> IsServiceAvailableAsync()
        {
            var sb = new StringBuilder();
            sb.Append(ServiceUrl.AbsoluteUri).Append("?code=").Append(apiKey);

            try
            {
                using (var httpContent = new MultipartFormDataContent())
                using (var stringContent = new StringContent(string.Empty))
                {
                    httpContent.Add(stringContent);
                    var result = await httpClient.PostAsync(sb.ToString(), httpContent);
                    return result.IsSuccessStatusCode;
                }
            }
            catch (HttpRequestException)
            {
                return false;
            }
        }

        public async Task<HttpResponseMessage> MessageUserAsync(string patientMail, string ownerMail, Stream patientResults, Stream ownerResults, string subject = null, string htmlContents = null)
        {
            var sb = new StringBuilder();
            // Rewinds the caller's streams so each is copied from the start, even if it was
            // already read. This runs outside the try, so a non-seekable stream throws here.
            patientResults?.Seek(0, SeekOrigin.Begin);
            ownerResults?.Seek(0, SeekOrigin.Begin);

            sb.Append(ServiceUrl.AbsoluteUri);

            sb.Append("?code=").Append(apiKey);

            // The owner check allows whitespace but the patient check does not. An owner of " " is
            // still sent as "&owner=%20", while a patient of " " is left out.
            if (!string.IsNullOrEmpty(ownerMail))
            {
                sb.Append("&owner=").Append(System.Uri.EscapeDataString(ownerMail));
            }

            if (!string.IsNullOrWhiteSpace(patientMail))
            {
                sb.Append("&to=").Append(System.Uri.EscapeDataString(patientMail));
            }

            try
            {
                using (var patientMs = new MemoryStream())
                using (var ownerMs = new MemoryStream())
                {
                    // Buffers each stream in memory so it can be sent as a byte array part.
                    patientResults?.CopyTo(patientMs);
                    ownerResults?.CopyTo(ownerMs);
                    // Each part is built only when its input is non-null. A null resource in a
                    // using statement is simply not disposed.
                    using (var httpContent = new MultipartFormDataContent())
                    using (var patientContents = patientResults != null ? new ByteArrayContent(patientMs.ToArray()) : null)
                    using (var ownerContents = ownerResults != null ? new ByteArrayContent(ownerMs.ToArray()) : null)
                    using (var subjectContents = subject != null ? new StringContent(subject) : null)
                    using (var htmlContentsContents = htmlContents != null ? new StringContent(htmlContents) : null)
                    {
                        if (patientContents != null)
                        {
                            httpContent.Add(patientContents, "patientResult", "patientResult");
                        }
                        if (ownerContents != null)
                        {
                            httpContent.Add(ownerContents, "ownerResult", "ownerResult");
                        }
                        
                        if (subjectContents != null)
                        {
                            httpContent.Add(subjectContents, "subject");
                        }

                        if (htmlContentsContents != null)
                        {
                            httpContent.Add(htmlContentsContents, "contents");
                        }

                        // The caller owns the returned response and must dispose it. Non-success
                        // statuses are returned as they are, not turned into null.
                        return await httpClient.PostAsync(sb.ToString(), httpContent);
                    }
                }
            }
            catch(HttpRequestException)
            {
                return null; //Service Unavailable probably
            }
        }
    }
}
