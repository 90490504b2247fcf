/*
 * Holds the long-lived API token and the short-lived access token with its expiry, and reports
 * whether the access token may still be used.
 */
using System;

namespace Bralera.CorityIntegration.Infrastructure.Providers
{
    public interface ITokenProvider
    {
        string GetApiToken();

        string GetAccessToken();

        void StoreApiToken(string apiToken);

        void StoreAccessToken(DateTime dueDate, string accessToken);

        bool IsAccessTokenValid();
    }
}
