/*
 * Keeps the access token in memory and returns a fixed API token string.
 */
using Bralera.CorityIntegration.Infrastructure.Providers;
using System;

namespace Bralera.CorityIntegration.Infrastructure
{
    public class SandboxTokenProvider : ITokenProvider
    {
        private string accessToken = null;

        public string GetAccessToken()
        {
            return accessToken;
        }

        public string GetApiToken()
        {
            return "YOUR_SANDBOX_API_TOKEN";
        }

        /// <summary>
        /// Always false, so CorityAPIConsumer requests a new access token before every
        /// authenticated call.
        /// </summary>
        public bool IsAccessTokenValid()
        {
            return false;
        }

        /// <summary>
        /// The expiry date is ignored, and only the token text is kept.
        /// </summary>
        public void StoreAccessToken(DateTime dueDate, string accessToken)
        {
            this.accessToken = accessToken;
        }

        public void StoreApiToken(string apiToken)
        {
            throw new NotSupportedException();
        }
    }
}
