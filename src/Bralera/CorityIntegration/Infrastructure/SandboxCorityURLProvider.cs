/*
 * Fixed addresses for the Cority sandbox, all built on ApiAddress.
 */
using Bralera.CorityIntegration.Infrastructure.Providers;
using System;

namespace Bralera.CorityIntegration.Infrastructure
{
    public class SandboxCorityURLProvider : ICorityUrlProvider
    {
        /// <summary>
        /// ApiAddress is not part of ICorityUrlProvider, so callers reach the base only through the
        /// derived URLs.
        /// </summary>
        public string ApiAddress => "https://partnertraining.services.cority.com/api";
        public string AccessTokenUrl => ApiAddress + "/token/get";

        public string EmployeesUrl => ApiAddress + "/employee";

        public string AudiometryTestUrl => ApiAddress + "/audiometrictest";

        /// <summary>
        /// ApiUrl, GetTestConnectionUrl and SetApiUrl throw NotSupportedException, so
        /// CorityAPIConsumer.IsConnectionValid cannot run with this provider.
        /// </summary>
        public string ApiUrl => throw new NotSupportedException();
        public string UserUrl => ApiAddress + "/user";
        public string GetTestConnectionUrl(string apiURL)
        {
            throw new NotSupportedException();
        }

        public void SetApiUrl(string apiURL)
        {
            throw new NotSupportedException();
        }
    }
}
