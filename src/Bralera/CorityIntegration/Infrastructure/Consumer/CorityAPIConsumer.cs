/*
 * Sends authenticated GET and POST calls to Cority endpoints and turns their responses into typed
 * results, returning null when a call fails. Each request method builds a new RestClient for the
 * given endpoint. It gets a bearer header from PrepareRequestHeader, which first refreshes the
 * access token through ITokenProvider when that token is not valid. It then runs the request
 * through ExecuteWithPolicy, so the retries and the 503 circuit breaker apply. Every response,
 * including the token refresh, passes through IsResponseSuccessful, which reports failures to the
 * user and the log. The synchronous and Async members take the same steps and differ only in how
 * they wait.
 */
using Bralera.CorityIntegration.Infrastructure.Providers;
using Bralera.Common.Logging;
using Bralera.UserNotification.WPF;
using RestSharp;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;

namespace Bralera.CorityIntegration.Infrastructure.Consumer
{
    /// <summary>
    /// Both type arguments are limited to reference types so that the request methods can return
    /// null for a failed call.
    /// </summary>
    public class CorityAPIConsumer<TRequest, TResponse>
        where TResponse : class
        where TRequest : class
    {
        /// <summary>
        /// Gives callers the URL source. Inside this class it supplies only the token and
        /// test-connection addresses, while request endpoints arrive as arguments.
        /// </summary>
        public readonly ICorityUrlProvider CorityURLProvider;
        private readonly ILogger logger;
        private readonly MessageBoxNotificationService notificationService;
        private readonly ITokenProvider tokenProvider;

        public CorityAPIConsumer(ITokenProvider tokenProvider, ICorityUrlProvider corityURLProvider,
            ILogger logger, MessageBoxNotificationService notificationService)
        {
            CorityURLProvider = corityURLProvider;
            this.tokenProvider = tokenProvider;
            this.logger = logger;
            this.notificationService = notificationService;
        }

        /// <summary>
        /// Each pair becomes a request parameter, which RestSharp sends in the query string of a
        /// GET, and a null list sends none. The result is null when the final response is
        /// unsuccessful, otherwise the deserialized Data.
        /// </summary>
        public TResponse Get(List<KeyValuePair<string, string>> parameters, string endPoint)
        {
            var client = new RestClient(endPoint);
            var request = PrepareRequestHeader(Method.GET);
            if (parameters != null)
            {
                foreach (var item in parameters)
                {
                    request.AddParameter(item.Key, item.Value);
                }
            }
            var result = client.ExecuteWithPolicy<TResponse>(request, logger);
            if (!IsResponseSuccessful(result))
            {
                return null;
            }
            return result.Data;
        }

        public async Task<TResponse> GetAsync(List<KeyValuePair<string, string>> parameters, string endPoint)
        {
            var client = new RestClient(endPoint);
            var request = await PrepareRequestHeaderAsync(Method.GET);
            if (parameters != null)
            {
                foreach (var item in parameters)
                {
                    request.AddParameter(item.Key, item.Value);
                }
            }
            var result = await client.ExecuteWithPolicyAsync<TResponse>(request, logger);
            if (!IsResponseSuccessful(result))
            {
                return null;
            }
            return result.Data;
        }

        /// <summary>
        /// Checks a candidate URL and API token directly: the token goes in the t parameter, no
        /// bearer header is built, and ITokenProvider is neither read nor updated. A failure is
        /// still reported through IsResponseSuccessful. With SandboxCorityURLProvider,
        /// GetTestConnectionUrl throws NotSupportedException.
        /// </summary>
        public bool IsConnectionValid(string url, string apiToken)
        {
            var client = new RestClient(CorityURLProvider.GetTestConnectionUrl(url));
            var request = new RestRequest(Method.GET);
            request.AddParameter("t", apiToken);

            var result = client.ExecuteWithPolicy<TokenData>(request, logger);
            return IsResponseSuccessful(result);
        }

        public async Task<bool> IsConnectionValidAsync(string url, string apiToken)
        {
            var client = new RestClient(CorityURLProvider.GetTestConnectionUrl(url));
            var request = new RestRequest(Method.GET);
            request.AddParameter("t", apiToken);

            var result = await client.ExecuteWithPolicyAsync<TokenData>(request, logger);
            return IsResponseSuccessful(result);
        }

        public TResponse Post(TRequest param, string endPoint)
        {
            var client = new RestClient(endPoint);
            var request = PrepareRequestHeader(Method.POST);
            // The request object is serialized with the default System.Text.Json settings and sent
            // as the raw application/json body, not as form fields.
            var body = JsonSerializer.Serialize(param);

            request.AddParameter("application/json", body, ParameterType.RequestBody);

            var result = client.ExecuteWithPolicy<TResponse>(request, logger);
            if (!IsResponseSuccessful(result))
            {
                return null;
            }
            return result.Data;
        }

        public async Task<TResponse> PostAsync(TRequest param, string endPoint)
        {
            var client = new RestClient(endPoint);
            var request = await PrepareRequestHeaderAsync(Method.POST);
            var body = JsonSerializer.Serialize(param);

            request.AddParameter("application/json", body, ParameterType.RequestBody);

            var result = await client.ExecuteWithPolicyAsync<TResponse>(request, logger);
            if (!IsResponseSuccessful(result))
            {
                return null;
            }
            return result.Data;
        }

        /// <summary>
        /// Fetches a new access token only when the stored one is not valid, sending the API token
        /// to AccessTokenUrl as the t parameter.
        /// </summary>
        private void CheckAccessToken()
        {
            if (!tokenProvider.IsAccessTokenValid())
            {
                var client = new RestClient(CorityURLProvider.AccessTokenUrl);
                var request = new RestRequest(Method.GET);
                request.AddParameter("t", tokenProvider.GetApiToken());

                var result = client.ExecuteWithPolicy<TokenData>(request, logger);
                // On failure nothing is stored, so the header built afterwards uses whatever
                // GetAccessToken already returns. The failure has already been reported to the
                // user.
                if (IsResponseSuccessful(result))
                {
                    tokenProvider.StoreAccessToken(result.Data.AccessTokenExpiryDateTime, result.Data.AccessToken);
                }
            }
        }

        private async Task CheckAccessTokenAsync()
        {
            if (!tokenProvider.IsAccessTokenValid())
            {
                var client = new RestClient(CorityURLProvider.AccessTokenUrl);
                var request = new RestRequest(Method.GET);
                request.AddParameter("t", tokenProvider.GetApiToken());

                var result = await client.ExecuteWithPolicyAsync<TokenData>(request, logger);
                if (IsResponseSuccessful(result))
                {
                    tokenProvider.StoreAccessToken(result.Data.AccessTokenExpiryDateTime, result.Data.AccessToken);
                }
            }
        }

        /// <summary>
        /// A failed response first sends the notification service a summary and a detail message
        /// that includes the first log file path, then logs a warning with the trimmed content. A
        /// successful response only logs an info line.
        /// </summary>
        private bool IsResponseSuccessful(IRestResponse result)
        {
            if (!result.IsSuccessful)
            {
                var logFilePath = logger.GetFirstLogFilePath();
                notificationService.ShowMessage(MessageBoxNotificationService.MessageType.MoreInfoError,
                    RestResponseLoggerMessageProvider.GetMainNotificaitonMessage(result),
                    RestResponseLoggerMessageProvider.GetDetailedNotificationMessage(result, logFilePath));
                logger.Log(LogType.Warning, RestResponseLoggerMessageProvider.GetLogErrorMessage(result));
                return false;
            }
            logger.Log(LogType.Info, RestResponseLoggerMessageProvider.GetLogInfoMessage(result));
            return true;
        }

        private RestRequest PrepareRequestHeader(Method httpMethod)
        {
            // The token check must run before GetAccessToken is read, or an expired or absent
            // token would go into the header.
            var request = new RestRequest(httpMethod);
            CheckAccessToken();
            request.AddHeader("authorization", "Bearer " + tokenProvider.GetAccessToken());

            return request;
        }

        private async Task<RestRequest> PrepareRequestHeaderAsync(Method httpMethod)
        {
            var request = new RestRequest(httpMethod);
            await CheckAccessTokenAsync();
            request.AddHeader("authorization", "Bearer " + tokenProvider.GetAccessToken());

            return request;
        }
    }
}
