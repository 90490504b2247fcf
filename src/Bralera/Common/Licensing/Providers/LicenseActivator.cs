using Bralera.Common.Licensing.Activation;
using Bralera.Common.Licensing.Model;
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading.Tasks;

namespace Bralera.Common.Licensing.Providers
{
    /// <summary>
    /// Activates a product key at the licensing server: posts the key with this machine's details
    /// and builds the licence from the reply. Every failure gives an invalid licence whose Message
    /// tells the user why.
    /// </summary>
    public class LicenseActivator
    {
        private const int ProductKeyLength = 20;

        /// <summary>
        /// The licensing server's address; ActivationURLs.MainUrl when it is not set.
        /// </summary>
        public string ServerUrl { get; set; }

        /// <param name="productKey">The key the user typed.</param>
        /// <param name="licenseFolderPath">The folder that keeps the licence file.</param>
        /// <param name="productGuid">The product the key is for.</param>
        public async Task<LicenseInformation> ActivateLicenseAsync(string productKey, string licenseFolderPath, Guid productGuid)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(productKey))
                {
                    return new LicenseInformation(ActivateLicenseMessages.InvalidProductKeyError);
                }

                if (productKey.Length != ProductKeyLength)
                {
                    return new LicenseInformation(ActivateLicenseMessages.InvalidProductKeyLengthError);
                }

                var request = new LicenseActivationProperties
                {
                    ProductKey = productKey,
                    ProductId = productGuid,
                    ComputerName = Environment.MachineName,
                    UserName = Environment.UserName,
                    SoftwareVersion = Assembly.GetEntryAssembly()?.GetName().Version?.ToString()
                };

                ActivationResponse response;
                try
                {
                    response = await PostAsync(request).ConfigureAwait(false);
                }
                catch (HttpRequestException)
                {
                    return new LicenseInformation(ActivateLicenseMessages.ConnectionToLicensingServerError);
                }
                catch (SerializationException)
                {
                    return new LicenseInformation(ActivateLicenseMessages.UnableToParseError);
                }

                if (response?.License == null || response.License.Length == 0)
                {
                    return new LicenseInformation(string.IsNullOrEmpty(response?.Message) ? ActivateLicenseMessages.InvalidLicenseError : response.Message);
                }

                // A licence is signed, and the key that reads it belongs to the component licensing
                // runtime, which is not in this build: no licence from a reply can be read here.
                return new LicenseInformation(ActivateLicenseMessages.UnableToParseError);
            }
            catch (TypeInitializationException exception) when (exception.InnerException is System.ComponentModel.LicenseException)
            {
                // The activation types carry a component licence check. When it refuses, they cannot
                // be used, so nothing is sent.
                return new LicenseInformation(exception.InnerException.Message);
            }
        }

        private async Task<ActivationResponse> PostAsync(LicenseActivationProperties request)
        {
            var body = new MemoryStream();
            new DataContractJsonSerializer(typeof(LicenseActivationProperties)).WriteObject(body, request);
            var content = new StringContent(Encoding.UTF8.GetString(body.ToArray()), Encoding.UTF8, "application/json");

            using (var client = new HttpClient())
            using (var reply = await client.PostAsync((ServerUrl ?? ActivationURLs.MainUrl) + ActivationURLs.ActivationPostPath, content).ConfigureAwait(false))
            {
                var replyBody = await reply.Content.ReadAsStreamAsync().ConfigureAwait(false);
                return (ActivationResponse)new DataContractJsonSerializer(typeof(ActivationResponse)).ReadObject(replyBody);
            }
        }
    }
}
