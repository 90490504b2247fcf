/*
 * Implements the token provider on top of the configuration service, reading and storing the API
 * token, the access token and its expiry. Validity depends on both a non-blank access token and an
 * expiry that has not yet passed. The current time is stamped into the shared UtcDateTimeProvider
 * before it is compared.
 */
using System;
using CorityAPI.Integration.Module.Configuration;
using Bralera.CorityIntegration.Infrastructure.Providers;


namespace CorityAPI.Integration.Module.Providers
{
    public class CorityTokenProvider : ITokenProvider
    {
        private readonly CorityConfigurationService corityConfigurationService;
        private readonly UtcDateTimeProvider utcDateTimeProvider;

        public CorityTokenProvider(CorityConfigurationService corityConfigurationService, UtcDateTimeProvider utcDateTimeProvider)
        {
            this.corityConfigurationService = corityConfigurationService;
            this.utcDateTimeProvider = utcDateTimeProvider;
        }

        public string GetAccessToken() => corityConfigurationService.AccessToken;

        public string GetApiToken() => corityConfigurationService.ApiToken;

        public bool IsAccessTokenValid()
        {
            // Stamps the current UTC time before reading it back, so the comparison below never
            // sees a stale value.
            utcDateTimeProvider.SetUtcDateTime(DateTime.UtcNow);
            // DateTime comparison ignores Kind, so the stored expiry is treated as UTC. For
            // example, an expiry of 10:00 checked at 10:00 UTC still passes because the test uses
            // <=. A missing expiry parses as MinValue and always fails.
            return utcDateTimeProvider.GetUtcDateTime() <= corityConfigurationService.ExpiryDateTime
                && !string.IsNullOrWhiteSpace(corityConfigurationService.AccessToken);
        }

        public void StoreAccessToken(DateTime dueDate, string accessToken)
        {
            // The argument order is swapped here to match SaveAccessToken.
            corityConfigurationService.SaveAccessToken(accessToken, dueDate);
        }

        public void StoreApiToken(string apiToken)
        {
            corityConfigurationService.SaveAPIToken(apiToken);
        }
    }
}
