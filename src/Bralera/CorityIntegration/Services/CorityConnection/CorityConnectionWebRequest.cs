using Bralera.CorityIntegration.Infrastructure.Consumer;
using Bralera.CorityIntegration.Model.Empty;
using System;
using System.Threading.Tasks;

namespace Bralera.CorityIntegration.Services.CorityConnection
{
    /// <summary>
    /// Checks that an API address and API token reach the service: the token address of that API
    /// answers with an access token. Nothing is stored.
    /// </summary>
    public class CorityConnectionWebRequest
    {
        private readonly CorityAPIConsumer<EmptyRequest, EmptyResponse> corityAPIConsumer;

        public CorityConnectionWebRequest(CorityAPIConsumer<EmptyRequest, EmptyResponse> corityAPIConsumer)
        {
            this.corityAPIConsumer = corityAPIConsumer;
        }

        /// <summary>
        /// True when the service gives an access token for the API token. On failure the response
        /// text tells why.
        /// </summary>
        public bool CheckConnection(out string response, string url, string apiToken)
        {
            try
            {
                var result = corityAPIConsumer.IsConnectionValid(url, apiToken);
                response = result ? string.Empty : "The service refused the API token or the address.";
                return result;
            }
            catch (Exception e)
            {
                response = e.Message;
                return false;
            }
        }

        public async Task<(bool result, string callResultString)> CheckConnectionAsync(string url, string apiToken)
        {
            try
            {
                var result = await corityAPIConsumer.IsConnectionValidAsync(url, apiToken);
                return (result, result ? string.Empty : "The service refused the API token or the address.");
            }
            catch (Exception e)
            {
                return (false, e.Message);
            }
        }
    }
}
