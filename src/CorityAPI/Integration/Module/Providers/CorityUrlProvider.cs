/*
 * Builds Cority endpoint URLs by appending fixed paths to a base API URL. The base URL is read
 * once from configuration and kept in memory, and SetApiUrl updates both the cached copy and the
 * stored value.
 */
using Bralera.CorityIntegration.Infrastructure.Providers;
using CorityAPI.Integration.Module.Configuration;

namespace CorityAPI.Integration.Module.Providers
{
    public class CorityUrlProvider : ICorityUrlProvider
    {
        private readonly CorityConfigurationService corityConfigurationService;
        /// <summary>
        /// Cached at construction, so later changes to the file are not seen until SetApiUrl is
        /// called or a new instance is created.
        /// </summary>
        private string apiUrl;

        public CorityUrlProvider(CorityConfigurationService corityConfigurationService)
        {
            this.corityConfigurationService = corityConfigurationService;
            apiUrl = corityConfigurationService.ApiUrl;
        }

        public string AccessTokenUrl => ApiUrl + "/token/get";

        public string ApiUrl => apiUrl;

        public string AudiometryTestUrl => ApiUrl + "/audiometrictest";

        public string EmployeesUrl => ApiUrl + "/employee";

        public string UserUrl => ApiUrl + "/user";

        /// <summary>
        /// Builds from the passed URL, not the stored one, so a candidate address can be tested
        /// before it is saved.
        /// </summary>
        public string GetTestConnectionUrl(string apiURL)
        {
            return apiURL + "/token/get";
        }

        public void SetApiUrl(string apiUrl)
        {
            this.apiUrl = apiUrl;
            // The cache is updated first, then the value is persisted and the URL section
            // encrypted.
            corityConfigurationService.SaveUrlApi(apiUrl);
        }
    }
}
